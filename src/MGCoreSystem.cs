using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A system that owns the objects it creates (sprites, prefab instances, pools, sub-systems) and
/// receives touch input from the menu system's dispatcher.
/// </summary>
public class MGCoreSystem : MGBaseObject
{
	// Every live system that has been initialised; the input dispatcher walks this list.
	public static List<MGCoreSystem> systems = new List<MGCoreSystem>();

	protected List<MGBaseObject> _objects = new List<MGBaseObject>();
	protected List<MGCoreSystem> _subSystems = new List<MGCoreSystem>();

	public List<MGBaseObject> objects { get { return _objects; } }

	public override void init()
	{
		base.init();
		if (!systems.Contains(this)) systems.Add(this);
	}

	public override void Update()
	{
		base.Update();
		// Objects destroyed directly (Destroy on their GameObject) drop out of the list.
		_objects.RemoveAll(o => o == null);
	}

	public override void destruct()
	{
		if (_destructed) return;
		systems.Remove(this);
		foreach (MGCoreSystem sub in _subSystems.ToArray())
			if (sub != null) sub.destruct();
		_subSystems.Clear();
		destructObjects();
		base.destruct();
	}

	// Removes every object this system created.
	public virtual void destructObjects()
	{
		foreach (MGBaseObject obj in _objects.ToArray())
		{
			if (obj == null) continue;
			obj.owner = null;
			obj.pool = null;
			obj.destruct();
		}
		_objects.Clear();
	}

	public void forgetObject(MGBaseObject obj)
	{
		_objects.Remove(obj);
	}

	// Instantiates prefab (named as the prefab), gets or adds T and parents it under parent.
	public static T instantiateObj<T>(Transform prefab, Transform parent) where T : MGBaseObject
	{
		GameObject go = Instantiate(prefab.gameObject);
		go.name = prefab.name;
		T obj = go.GetComponent<T>();
		if (obj == null) obj = go.AddComponent<T>();
		obj.pool = null;
		obj.owner = null;
		go.transform.parent = parent;
		return obj;
	}

	protected T adopt<T>(T obj) where T : MGBaseObject
	{
		obj.owner = this;
		_objects.Add(obj);
		return obj;
	}

	public new T createObj<T>(Transform prefab) where T : MGBaseObject
	{
		T obj = adopt(instantiateObj<T>(prefab, transform));
		obj.init();
		return obj;
	}

	public T createObj<T>(string name) where T : MGBaseObject
	{
		T obj = adopt(newChild(name).AddComponent<T>());
		obj.init();
		return obj;
	}

	public MGBaseObject createObj(Transform prefab)
	{
		return createObj<MGBaseObject>(prefab);
	}

	// A new GameObject at this system's origin.
	protected GameObject newChild(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	// A sprite: a GameObject with a MeshRenderer using its atlas material, sized from the frame list.
	protected T makeSprite<T>(string inSpriteName) where T : MGBaseObject
	{
		GameObject go = newChild(inSpriteName);
		go.AddComponent<MeshRenderer>().sharedMaterial = MGAtlasLoader.getMaterial(inSpriteName);
		T obj = adopt(go.AddComponent<T>());
		MGAtlasLoader.applyFrame(obj, inSpriteName);
		obj.init();
		return obj;
	}

	public MGBaseObject createSprite(string inSpriteName)
	{
		MGBaseObject obj = makeSprite<MGUIObject>(inSpriteName);
		onObjectCreated(obj);
		return obj;
	}

	// Hook for screens (entrance animation); called for sprites, buttons and texts.
	protected virtual void onObjectCreated(MGBaseObject obj) { }

	public MGObjectPool createObjectPool(string name)
	{
		return new MGObjectPool();
	}

	// Creates a child system (own GameObject under this one), registers and initialises it.
	public T addSubSystem<T>() where T : MGCoreSystem
	{
		T sys = newChild(typeof(T).Name).AddComponent<T>();
		_subSystems.Add(sys);
		sys.init();
		return sys;
	}

	public void removeSubSystem(MGCoreSystem sys)
	{
		_subSystems.Remove(sys);
		sys.destruct();
	}

	// Input (pixel positions, from MGMenuSystem's dispatcher). Return true when consumed.
	public virtual bool handleDown(int tID, Vector3 tPosition) { return false; }
	public virtual bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition) { return false; }
	public virtual bool handleUp(int tID, Vector3 tPosition) { return false; }
	public virtual bool handlePinchClose(float mag, float ratio, Vector3 centroid) { return false; }
	public virtual bool handlePinchOpen(float mag, float ratio, Vector3 centroid) { return false; }
	public virtual bool handleMouseWheel(float wDelta, Vector3 mousePosition) { return false; }
}
