using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the UI camera and the screens (one open at a time). Once a frame it polls the touch/mouse
/// (finger 0) and the back key: taps go to the open screen's objects with interactions (topmost
/// first), and handleDown/handleMoved/handleUp go to every live system and to the open screen.
/// </summary>
public class MGMenuSystem : MGCoreSystem
{
	public static MGMenuSystem instance;

	protected Camera _uiCamera;
	MGUIScreenBase _currentScreen;
	Dictionary<Type, MGUIScreenBase> _screens = new Dictionary<Type, MGUIScreenBase>();
	List<Type> _trail = new List<Type>();

	bool _touching = false;
	Vector3 _lastTouch;
	MGUIInteraction _captured;
	float _pinchDist = 0;

	public Camera uiCam { get { return _uiCamera; } }

	void Awake()
	{
		instance = this;
	}

	public override void init()
	{
		base.init();
		_uiCamera = GetComponentInChildren<Camera>();
	}

	public MGUIScreenBase getCurrentScreen()
	{
		return _currentScreen;
	}

	public virtual void openUIScreen<T>(string customInputVal = "") where T : MGUIScreenBase
	{
		openScreen(typeof(T), customInputVal);
	}

	void openScreen(Type type, string customInputVal)
	{
		if (_currentScreen != null)
		{
			_currentScreen.closeScreen();
			_currentScreen.gameObject.SetActive(false);
		}
		_captured = null;

		MGUIScreenBase screen;
		if (!_screens.TryGetValue(type, out screen) || screen == null)
		{
			GameObject go = new GameObject(type.Name);
			go.transform.parent = transform;
			go.transform.position = Vector3.zero;
			screen = (MGUIScreenBase)go.AddComponent(type);
			_screens[type] = screen;
		}
		screen.gameObject.SetActive(true);
		screen.setCustomInputVal(customInputVal);
		_currentScreen = screen;
		if (!screen.didInit)
		{
			screen.didInit = true;
			screen.init();
		}
		// The back trail: reopening a screen drops what came after it; screens marked invalid stay out.
		int i = _trail.IndexOf(type);
		if (i >= 0) _trail.RemoveRange(i, _trail.Count - i);
		if (screen.validInScreenNavTrail) _trail.Add(type);
		screen.openScreen();
	}

	// Back: the screen before the open one in the trail.
	public void goBack()
	{
		int i = _trail.Count - 1;
		if (i >= 0 && _currentScreen != null && _trail[i] == _currentScreen.GetType()) i--;
		if (i >= 0) openScreen(_trail[i], "");
	}

	// UI world point (UI units, origin at the centre) for a pixel position.
	public Vector3 screenToUI(Vector3 pixelPos)
	{
		return _uiCamera.ScreenToWorldPoint(pixelPos);
	}

	public override void Update()
	{
		base.Update();
		pollInput();
		if (Input.GetKeyDown(KeyCode.Escape) && _currentScreen != null)
			_currentScreen.handleBackKey();
	}

	void pollInput()
	{
		Vector3 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			_touching = true;
			_lastTouch = pos;
			uiDown(pos);
			foreach (MGCoreSystem sys in inputTargets()) sys.handleDown(0, pos);
		}
		else if (_touching && Input.GetMouseButton(0) && pos != _lastTouch)
		{
			Vector3 delta = pos - _lastTouch;
			_lastTouch = pos;
			if (_captured != null) _captured.fire(MGUIInteraction.interactionPhase.moved, pos);
			foreach (MGCoreSystem sys in inputTargets()) sys.handleMoved(delta, 0, pos);
		}
		if (_touching && Input.GetMouseButtonUp(0))
		{
			_touching = false;
			uiUp(pos);
			foreach (MGCoreSystem sys in inputTargets()) sys.handleUp(0, pos);
		}

		if (Input.touchCount >= 2)
		{
			Vector2 a = Input.GetTouch(0).position, b = Input.GetTouch(1).position;
			float dist = (a - b).magnitude;
			Vector3 centroid = new Vector3((a.x + b.x) * 0.5f, (a.y + b.y) * 0.5f, 0);
			if (_pinchDist > 0 && dist != _pinchDist)
			{
				foreach (MGCoreSystem sys in inputTargets())
				{
					if (dist < _pinchDist) sys.handlePinchClose(_pinchDist - dist, dist / _pinchDist, centroid);
					else sys.handlePinchOpen(dist - _pinchDist, dist / _pinchDist, centroid);
				}
			}
			_pinchDist = dist;
		}
		else
		{
			_pinchDist = 0;
		}

		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel != 0)
			foreach (MGCoreSystem sys in inputTargets()) sys.handleMouseWheel(wheel, pos);
	}

	// Live, active systems that are not screens, plus the open screen. Taken afresh for each
	// event, since a handler may destroy or create the game engine.
	List<MGCoreSystem> inputTargets()
	{
		List<MGCoreSystem> list = new List<MGCoreSystem>();
		systems.RemoveAll(s => s == null);
		foreach (MGCoreSystem sys in systems)
		{
			if (sys == this || sys is MGUIScreenBase || sys.isDestructed || !sys.gameObject.activeInHierarchy) continue;
			list.Add(sys);
		}
		if (_currentScreen != null) list.Add(_currentScreen);
		return list;
	}

	void uiDown(Vector3 pos)
	{
		_captured = null;
		if (_currentScreen == null || _uiCamera == null) return;
		Vector3 p = screenToUI(pos);
		MGUIInteraction best = null;
		float bestZ = float.MaxValue;
		foreach (MGBaseObject obj in _currentScreen.objects)
		{
			if (!takesTaps(obj) || !obj.interaction.hitTest(p)) continue;
			// Nearest z; at equal z the later-made object, drawn over the earlier.
			float z = obj.transform.position.z;
			if (z <= bestZ) { bestZ = z; best = obj.interaction; }
		}
		_captured = best;
		if (best != null) best.fire(MGUIInteraction.interactionPhase.down, pos);
	}

	void uiUp(Vector3 pos)
	{
		MGUIInteraction uii = _captured;
		_captured = null;
		if (uii == null || !takesTaps(uii.parentObj) || uii.parentObj.interaction != uii) return;
		// Drag handlers (phase all) always get the release; tap handlers only inside the object.
		if (uii.phase == MGUIInteraction.interactionPhase.all || uii.hitTest(screenToUI(pos)))
			uii.fire(MGUIInteraction.interactionPhase.up, pos);
	}

	static bool takesTaps(MGBaseObject obj)
	{
		return obj != null && obj.interaction != null && !obj.isDestructed
			&& obj.gameObject.activeInHierarchy && obj.isShown();
	}
}
