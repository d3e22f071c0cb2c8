/*
 * Animates a rage meter toward a goal value. Once Awake has run, SetRage tweens the shown value
 * over 0.6 s, with iTween calling InnerSetRage on each update. InnerSetRage scales the bars by
 * value over max and writes the same ratio to the material. For the first player's bar, it also
 * switches the special sign when the value crosses 99.999.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RageBar : MonoBehaviour
{
	public SpriteRenderer GreenBar;
	public RectTransform greenBarUI;
	public Image uiImage;

	/// <summary>
	/// Returns the goal, not the value currently shown partway through a tween.
	/// </summary>
	public float Rage => _goalRageValue;

	private float _rageValue;
	private bool specialSignOn = false;

	private bool _initialized = false;
	private float _goalRageValue;

	public float maxScale = 1;

	private float _maxHp = 100f;

	public void Reset(NetworkType aCaller)
	{
		if (aCaller == NetworkType.Player)
		{
			specialSignOn = false;
			InputManager.instance.TurnOffSpecialSign();
		}

		SetRage(0);
	}

	public void SetMaxHp(float max)
	{
		_maxHp = max;
	}

	public void SetRage(float rageValue)
	{
		// Values within 0.0001 of the goal are ignored, so repeated calls don't restart the tween.
		if (Math.Abs(rageValue - _goalRageValue) < 0.0001f)
		{
			return;
		}

		_goalRageValue = rageValue;
		// Before Awake, the value is only stored; Awake uses it to set the material strength.
		if(_initialized == false)
		{
			_rageValue = rageValue;
			return;
		}

		// Stops any running tween so the new one starts from the value currently shown.
		iTween.Stop(gameObject);
		Hashtable args = new Hashtable();
		args.Add("time", 0.6f);
		args.Add("delay", 0);
		args.Add("from", _rageValue);
		args.Add("to", rageValue);
		args.Add("easeType", "easeInOutQuart");
		args.Add("onupdate", "InnerSetRage");
		iTween.ValueTo(gameObject, args);
	}


	void InnerSetRage(float rageValue)
	{
		_rageValue = rageValue;

		// Example: 50 with a max of 100 gives 0.5, so the bars scale to half of maxScale;
		// negatives clamp to 0, but values above max are not capped.
		float rage = _rageValue / _maxHp;
		if (rage < 0) rage = 0;
		if (GreenBar != null)
		{
			GreenBar.transform.localScale = new Vector3(rage * maxScale, 1, 1);
		}

		if (greenBarUI != null)
		{
			greenBarUI.transform.localScale = new Vector3(rage * maxScale, 1, 1);
		}

		if (uiImage != null)
		{
			var material = uiImage.material;
			material.SetFloat("_Strength", rage);
			uiImage.material = material;
		}

		if (InGameManager.instance.Players[0].rageBarObj == this)
		{

			// The threshold is absolute, not scaled by _maxHp; specialSignOn keeps the on and off
			// calls from repeating every frame.
			if (_rageValue >= 99.999f && specialSignOn == false)
			{
				InputManager.instance.TurnOnSpecialSign();
				specialSignOn = true;
			}
			else if (_rageValue < 99.999f && specialSignOn == true)
			{
				InputManager.instance.TurnOffSpecialSign();
				specialSignOn = false;
			}
		}
	}

	private void OnEnable()
	{
		specialSignOn = false;
	}

	private void Awake()
	{
		_initialized = true;

		if (uiImage != null)
		{
			// Copying the material keeps strength changes from reaching other Images that share
			// it.
			var material = Instantiate(uiImage.material);
			material.SetFloat("_Strength", _rageValue / _maxHp);
			uiImage.material = material;
		}
	}

	public void AddRage(float addedRage)
	{
		// Adds to the goal rather than the shown value, so quick additions accumulate during a
		// tween.
		SetRage(_goalRageValue + addedRage);
	}
}
