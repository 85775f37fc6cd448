using UnityEngine;

/// <summary>
/// Base of every framework object: transform shorthands (radians for rotation), sprite size and
/// frame animation, visibility, pooling and removal.
/// </summary>
public class MGBaseObject : MonoBehaviour
{
	public string spriteName;
	public MGUIInteraction interaction;
	public Vector3 velocity;
	public bool autoDestruct = false;
	public float framerate = 0;           // sprite frames advanced per 1/60 s; 0 = no animation
	public bool clearMeshOnDestruct = false;
	public int numFrames = 0;             // frames of the sprite (0 = not a sprite)
	public float baseW = 2, baseH = 2;    // unscaled size in UI units (sprites: frame size)
	public MGCoreSystem owner;            // system that created this object
	public MGObjectPool pool;             // pool that owns this object, if any

	protected bool _visible = true;
	protected bool _destructed = false;
	float _frameTimer = 0;

	public virtual void init() { }

	// Called when a pooled object is handed out again.
	public virtual void refresh()
	{
		_frameTimer = 0;
	}

	public virtual void Update()
	{
		if (framerate > 0 && numFrames > 0)
		{
			_frameTimer += framerate * MGTime.deltaP;
			if (_frameTimer >= numFrames)
			{
				if (autoDestruct) { destruct(); return; }
				_frameTimer %= numFrames;
			}
		}
	}

	public virtual void destruct()
	{
		if (_destructed) return;
		if (pool != null)
		{
			// Pool members go back to the pool (inactive) instead of being destroyed.
			gameObject.SetActive(false);
			return;
		}
		_destructed = true;
		if (owner != null) owner.forgetObject(this);
		// Frees the material copies made by MGMeshUtil.setMeshColor.
		if (clearMeshOnDestruct)
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
				Destroy(r.material);
		Destroy(gameObject);
	}

	public bool isDestructed { get { return _destructed; } }

	public void setCurrentFrame(int frame)
	{
		_frameTimer = frame;
	}

	// Local position zero.
	public void LPZ()
	{
		transform.localPosition = Vector3.zero;
	}

	public T createObj<T>(Transform prefab) where T : MGBaseObject
	{
		T obj = MGCoreSystem.instantiateObj<T>(prefab, transform);
		obj.init();
		return obj;
	}

	// Hides this object's own renderer; UI objects (MGUIObject) hide their whole subtree.
	public bool visible
	{
		get { return _visible; }
		set { _visible = value; applyVisible(value); }
	}

	protected virtual void applyVisible(bool v)
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.enabled = v;
	}

	// True when this object and every framework object above it is visible.
	public bool isShown()
	{
		Transform t = transform;
		while (t != null)
		{
			MGBaseObject o = t.GetComponent<MGBaseObject>();
			if (o != null && !o._visible) return false;
			t = t.parent;
		}
		return true;
	}

	public float x { get { return transform.position.x; } set { Vector3 p = transform.position; p.x = value; transform.position = p; } }
	public float y { get { return transform.position.y; } set { Vector3 p = transform.position; p.y = value; transform.position = p; } }
	public float z { get { return transform.position.z; } set { Vector3 p = transform.position; p.z = value; transform.position = p; } }
	public float lx { get { return transform.localPosition.x; } set { Vector3 p = transform.localPosition; p.x = value; transform.localPosition = p; } }
	public float ly { get { return transform.localPosition.y; } set { Vector3 p = transform.localPosition; p.y = value; transform.localPosition = p; } }
	public float lz { get { return transform.localPosition.z; } set { Vector3 p = transform.localPosition; p.z = value; transform.localPosition = p; } }

	public float s { get { return transform.localScale.x; } set { transform.localScale = new Vector3(value, value, value); } }
	public float sx { get { return transform.localScale.x; } set { Vector3 v = transform.localScale; v.x = value; transform.localScale = v; } }
	public float sy { get { return transform.localScale.y; } set { Vector3 v = transform.localScale; v.y = value; transform.localScale = v; } }

	public float rx { get { return transform.localEulerAngles.x * Mathf.Deg2Rad; } set { Vector3 e = transform.localEulerAngles; e.x = value * Mathf.Rad2Deg; transform.localEulerAngles = e; } }
	public float ry { get { return transform.localEulerAngles.y * Mathf.Deg2Rad; } set { Vector3 e = transform.localEulerAngles; e.y = value * Mathf.Rad2Deg; transform.localEulerAngles = e; } }
	public float rz { get { return transform.localEulerAngles.z * Mathf.Deg2Rad; } set { Vector3 e = transform.localEulerAngles; e.z = value * Mathf.Rad2Deg; transform.localEulerAngles = e; } }

	public float vx { get { return velocity.x; } set { velocity.x = value; } }
	public float vy { get { return velocity.y; } set { velocity.y = value; } }
	public float vz { get { return velocity.z; } set { velocity.z = value; } }

	// Size in UI units times the local scale; w2/h2 are the halves.
	public float w { get { return baseW * Mathf.Abs(transform.localScale.x); } }
	public float h { get { return baseH * Mathf.Abs(transform.localScale.y); } }
	public float w2 { get { return w * 0.5f; } }
	public float h2 { get { return h * 0.5f; } }

	// Size in world units (scale of every parent included), used for hit tests and text fitting.
	public float worldW { get { return baseW * Mathf.Abs(worldScale().x); } }
	public float worldH { get { return baseH * Mathf.Abs(worldScale().y); } }

	Vector3 worldScale()
	{
		Vector3 sc = Vector3.one;
		for (Transform t = transform; t != null; t = t.parent)
		{
			sc.x *= t.localScale.x;
			sc.y *= t.localScale.y;
		}
		return sc;
	}
}
