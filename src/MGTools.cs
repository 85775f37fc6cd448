using System.Collections.Generic;
using UnityEngine;

// Global namespace, so getRandomElementFromList works as an extension without a using.
public static class MGTools
{
	public static T getRandomElementFromList<T>(this List<T> list, bool remove = false) {
		int i = Random.Range(0, list.Count);
		T item = list[i];
		if (remove) list.RemoveAt(i);
		return item;
	}

	public static void recursiveLayerChange(Transform root, string layerName) {
		root.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in root) {
			recursiveLayerChange(child, layerName);
		}
	}

	// Turns obj toward target; amount 0 keeps the rotation, 1 looks straight at it.
	public static void rotateObjTowardsObj(GameObject obj, GameObject target, float amount) {
		Vector3 dir = target.transform.position - obj.transform.position;
		if (dir == Vector3.zero) return;
		obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, Quaternion.LookRotation(dir), amount);
	}
}
