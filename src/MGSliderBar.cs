using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slider: a base sprite, a handle dragged along it and a label. The value (min..max) is loaded
/// from and saved to MGLocalStorage under storageKey.
/// </summary>
public class MGSliderBar : MGUIObject
{
	public MGBaseObject sliderBase;
	public MGBaseObject sliderHandle;
	public MGTextField sliderLabel;
	public float value;

	float _min, _max;
	int _numSteps;
	bool _snap;
	string _storageKey, _label;
	Action<MGSliderBar, float> _onChange, _onSave;
	List<(float from, float to, string label)> _overrides = new List<(float, float, string)>();

	public void setup(float min, float max, float defaultVal, int numSteps, bool snap, Action<MGSliderBar, float> onChange,
		Action<MGSliderBar, float> onSave, string storageKey, string label, int labelGap)
	{
		_min = min; _max = max; _numSteps = numSteps; _snap = snap;
		_onChange = onChange; _onSave = onSave; _storageKey = storageKey; _label = label;
		value = Mathf.Clamp(MGLocalStorage.getFloat(storageKey, defaultVal), min, max);

		sliderBase.transform.parent = transform;
		sliderBase.LPZ();
		sliderHandle.transform.parent = transform;
		sliderHandle.LPZ();
		sliderHandle.lz = -10;
		sliderLabel.transform.parent = transform;
		sliderLabel.LPZ();
		sliderLabel.ly = sliderBase.h2 + sliderLabel.h2 + labelGap;
		baseW = sliderBase.baseW;
		baseH = sliderBase.baseH;
		placeHandle();
		updateLabelDisplay();
	}

	// Shows label while the value is in [from, to).
	public void addLabelOverride(float from, float to, string label)
	{
		_overrides.Add((from, to, label));
	}

	public void updateLabelDisplay()
	{
		string text = _label + ": " + value.ToString("0.00");
		foreach (var o in _overrides)
			if (value >= o.from && value < o.to)
				text = _label + ": " + o.label;
		sliderLabel.setString(text);
	}

	void placeHandle()
	{
		float p = (value - _min) / (_max - _min);
		sliderHandle.lx = (p - 0.5f) * sliderBase.w;
	}

	// Handle interaction (all phases): moves set the value from the touch's position along the base,
	// release saves it.
	public void handleDrag(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.moved)
		{
			Vector3 local = transform.InverseTransformPoint(MGMenuSystem.instance.screenToUI(uii.touchPosition));
			float p = Mathf.Clamp01(local.x / sliderBase.w + 0.5f);
			if (_snap) p = Mathf.Round(p * _numSteps) / _numSteps;
			value = _min + p * (_max - _min);
			placeHandle();
			updateLabelDisplay();
			if (_onChange != null) _onChange(this, value);
		}
		else if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGLocalStorage.setFloat(_storageKey, value);
			if (_onSave != null) _onSave(this, value);
		}
	}
}
