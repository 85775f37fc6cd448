using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of reusable objects: idle members are inactive; destruct() on a member returns it here.
/// Optional snapshots keep, per frame, each member's active state and transform for replays.
/// </summary>
public class MGObjectPool
{
	class ObjState
	{
		public bool active;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
	}

	List<MGBaseObject> _objects = new List<MGBaseObject>();
	int _snapshotFrames = 0;
	// Oldest first; the newest snapshot is the last entry (as the engine's FrameSnapshots).
	List<ObjState[]> _snapshots = new List<ObjState[]>();

	public void addObjectToPool(MGBaseObject obj)
	{
		obj.pool = this;
		obj.gameObject.SetActive(false);
		_objects.Add(obj);
	}

	// An idle member, activated and refreshed, or null when all are in use.
	public T getAvailableObject<T>() where T : MGBaseObject
	{
		foreach (MGBaseObject obj in _objects)
		{
			if (obj != null && !obj.gameObject.activeSelf)
			{
				obj.gameObject.SetActive(true);
				obj.refresh();
				return obj as T;
			}
		}
		return null;
	}

	public void clearPool()
	{
		foreach (MGBaseObject obj in _objects)
			if (obj != null) obj.pool = null;
		_objects.Clear();
		_snapshots.Clear();
	}

	public void enableSnapshots(int frames)
	{
		_snapshotFrames = frames;
		_snapshots.Clear();
	}

	public void addSnapshot()
	{
		if (_snapshotFrames <= 0) return;
		ObjState[] states;
		if (_snapshots.Count < _snapshotFrames)
		{
			states = new ObjState[_objects.Count];
		}
		else
		{
			// Full: the oldest entry is reused as the newest.
			states = _snapshots[0];
			_snapshots.RemoveAt(0);
			if (states.Length != _objects.Count) states = new ObjState[_objects.Count];
		}
		for (int i = 0; i < _objects.Count; i++)
		{
			MGBaseObject obj = _objects[i];
			if (states[i] == null) states[i] = new ObjState();
			if (obj == null) { states[i].active = false; continue; }
			states[i].active = obj.gameObject.activeSelf;
			states[i].position = obj.transform.position;
			states[i].rotation = obj.transform.rotation;
			states[i].scale = obj.transform.localScale;
		}
		_snapshots.Add(states);
	}

	// p 0..1 maps onto the buffer as the engine maps its FrameSnapshots: floor((count-1)*p).
	public void restoreSnapshotState(float p)
	{
		if (_snapshots.Count == 0) return;
		int index = (int)Mathf.Floor((_snapshots.Count - 1) * p);
		if (index < 0) index = 0;
		if (index > _snapshots.Count - 1) index = _snapshots.Count - 1;
		ObjState[] states = _snapshots[index];
		for (int i = 0; i < _objects.Count && i < states.Length; i++)
		{
			MGBaseObject obj = _objects[i];
			if (obj == null || states[i] == null) continue;
			obj.gameObject.SetActive(states[i].active);
			obj.transform.position = states[i].position;
			obj.transform.rotation = states[i].rotation;
			obj.transform.localScale = states[i].scale;
		}
	}
}
