using System;
using UnityEngine;

/// <summary>
/// A UI screen: builds its objects in createScreenArrangement when opened and destroys them when
/// closed. UI units have the origin at the screen centre; the borders follow the UI camera.
/// </summary>
public class MGUIScreenBase : MGCoreSystem
{
	public bool validInScreenNavTrail = true;
	public bool didInit = false;
	protected bool _handleBackButton = true;
	string _customInputVal = "";

	// Half height = the UI camera's orthographic size (768 in portrait); half width from the aspect.
	public static float topBorder { get { return orthoSize(); } }
	public static float bottomBorder { get { return -orthoSize(); } }
	public static float rightBorder { get { return orthoSize() * Screen.width / Screen.height; } }
	public static float leftBorder { get { return -rightBorder; } }

	static float orthoSize()
	{
		if (MGMenuSystem.instance != null && MGMenuSystem.instance.uiCam != null)
			return MGMenuSystem.instance.uiCam.orthographicSize;
		return 768;
	}

	protected virtual void createScreenArrangement() { }

	public virtual void openScreen()
	{
		createScreenArrangement();
	}

	public virtual void closeScreen()
	{
		destructObjects();
	}

	public virtual void refreshLayout() { }

	protected virtual void handleBack(MGUIInteraction uii = null)
	{
		MGMenuSystem.instance.goBack();
	}

	// The hardware back key (called by MGMenuSystem).
	public void handleBackKey()
	{
		if (_handleBackButton) handleBack(null);
	}

	public string readCustomInputVal()
	{
		return _customInputVal;
	}

	public void setCustomInputVal(string val)
	{
		_customInputVal = val ?? "";
	}

	public MGTextField createText(string text, MGTextField.hAlign h = MGTextField.hAlign.center, MGTextField.vAlign v = MGTextField.vAlign.center,
		Color? color = null, Font font = null, int size = 0, float width = 0)
	{
		MGTextField tf = adopt(newChild("text").AddComponent<MGTextField>());
		tf.setup(text, h, color ?? MGTextField.defaultColor, font, size, width);
		tf.init();
		onObjectCreated(tf);
		return tf;
	}

	public MGButton createButtonSprite(string sprite, Action<MGUIInteraction> handler, string stringVal = "", int intVal = -1, float hitScale = 1f)
	{
		MGButton btn = makeSprite<MGButton>(sprite);
		setObjectInteraction(btn, handler, MGUIInteraction.interactionPhase.up, hitScale, stringVal);
		onObjectCreated(btn);
		return btn;
	}

	public MGButton createLabeledButtonSprite(string label, string sprite, Action<MGUIInteraction> handler, string stringVal = "", int intVal = -1, float hitScale = 1f)
	{
		MGButton btn = createButtonSprite(sprite, handler, stringVal, intVal, hitScale);
		btn.label = createText(label);
		btn.label.transform.parent = btn.transform;
		btn.label.transform.localPosition = new Vector3(0, 0, -10);
		return btn;
	}

	// Default phase (up): the handler runs once per tap, on release inside the object.
	public void setObjectInteraction(MGBaseObject obj, Action<MGUIInteraction> handler, MGUIInteraction.interactionPhase phase = MGUIInteraction.interactionPhase.up,
		float hitScale = 1f, string stringVal = "")
	{
		obj.interaction = new MGUIInteraction(obj, handler, phase, hitScale, stringVal);
	}

	public MGSliderBar createSliderBar(string baseSprite, string handleSprite, float min, float max, float defaultVal, int numSteps, bool snapToSteps,
		Action<MGSliderBar, float> onChange, Action<MGSliderBar, float> onSave, string storageKey, string label, int labelGap, float handleHitScale)
	{
		MGSliderBar slider = createObj<MGSliderBar>("slider");
		slider.sliderBase = createSprite(baseSprite);
		slider.sliderHandle = createSprite(handleSprite);
		slider.sliderLabel = createText(label);
		slider.setup(min, max, defaultVal, numSteps, snapToSteps, onChange, onSave, storageKey, label, labelGap);
		setObjectInteraction(slider.sliderHandle, slider.handleDrag, MGUIInteraction.interactionPhase.all, handleHitScale);
		return slider;
	}

	// Scales the text down (never up) until it fits maxWidth x maxHeight (UI units).
	public void ScaleTextFitObject(MGTextField t, float maxWidth, float maxHeight)
	{
		float f = Mathf.Min(maxWidth / Mathf.Max(t.worldW, 0.001f), maxHeight / Mathf.Max(t.worldH, 0.001f));
		if (f < 1) t.s = t.s * f;
	}

	public void ScaleTextFitObject(MGTextField t, MGBaseObject frame, float widthFrac, float heightFrac)
	{
		ScaleTextFitObject(t, frame.worldW * widthFrac, frame.worldH * heightFrac);
	}

	// Confines the text to a width x height box: sets its rect and lowers the font size to fit.
	public void containTextInFrame(MGTextField t, float width, float height)
	{
		t.wrapWidth = 0;
		t.measure();
		float f = Mathf.Min(1, Mathf.Min(width / Mathf.Max(t.baseW, 0.001f), height / Mathf.Max(t.baseH, 0.001f)));
		if (f < 1)
		{
			t.uText.fontSize = Mathf.Max(1, (int)(t.uText.fontSize * f));
			t.measure();
		}
		t.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}

	public void containTextInFrame(MGTextField t, MGBaseObject frame)
	{
		containTextInFrame(t, frame.w, frame.h);
	}
}
