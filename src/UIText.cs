/*
 * Two components that animate a UI Text. UiTextFadeIn raises alpha from 0 to 1 and scale from 0 to
 * MaxScale at Speed and ScaleSpeed per second, then removes itself, first adding UiTextFadeOut
 * when FadeOut is set. UiTextFadeOut drops alpha from 1 to 0 and then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTextFadeIn : MonoBehaviour
{
	float StartAlpha = 0;
	public float Speed = 0;
	public float ScaleSpeed = 0;
	bool isRunningAlpha = false;
	bool isRunningScale = false;
	Text _textLabel;
	public bool FadeOut = false;
	float _currentAlpha = 0;
	float _currentScale = 0;
	public float MaxScale = 1f;

	void Start()
	{
		_textLabel = GetComponent<Text>();
		_textLabel.color = new Color(_textLabel.color.r, _textLabel.color.g, _textLabel.color.b, _currentAlpha);
		_textLabel.transform.localScale = new Vector3(0, 0, 0);

		_currentScale = 0;
		isRunningAlpha = true;
		isRunningScale = true;
	}

	void Update()
	{
		if (isRunningAlpha)
		{
			// Each step counts at most 0.03 seconds so a slow frame cannot jump far: at Speed 2
			// and 60 fps alpha gains about 0.033 a frame and is full in about half a second.
			_currentAlpha += Mathf.Min(Time.deltaTime, 0.03f) * Speed;
		}
		if (isRunningScale)
		{
			_currentScale += Mathf.Min(Time.deltaTime, 0.03f) * ScaleSpeed;
		}
		_textLabel.color = new Color(_textLabel.color.r, _textLabel.color.g, _textLabel.color.b, _currentAlpha);
		_textLabel.transform.localScale = new Vector3(_currentScale, _currentScale, _currentScale);
		if (_currentAlpha >= 1)
		{
			_currentAlpha = 1;
			isRunningAlpha = false;
		}
		if (_currentScale >= MaxScale)
		{
			_currentScale = MaxScale;
			isRunningScale = false;
		}

		if (!isRunningScale && !isRunningAlpha)
		{
			if (FadeOut)
			{				
				// The fade-out always runs at Speed 1, taking one second from full to clear.
				gameObject.AddComponent<UiTextFadeOut>().Speed = 1;				
			}
			Destroy(this);
		}
	}

}

public class UiTextFadeOut : MonoBehaviour
{
	float StartAlpha = 0;
	public float Speed = 0;
	Text _textLabel;
	float _currentAlpha = 0;

	void Start()
	{
		_textLabel = GetComponent<Text>();
		_currentAlpha = 1;
		_textLabel.color = new Color(_textLabel.color.r, _textLabel.color.g, _textLabel.color.b, _currentAlpha);
	}

	void Update()
	{
		_currentAlpha -= Mathf.Min(Time.deltaTime, 0.03f) * Speed;
		_textLabel.color = new Color(_textLabel.color.r, _textLabel.color.g, _textLabel.color.b, _currentAlpha);
		if (_currentAlpha <= 0)
		{
			Destroy(this);
			_currentAlpha = 1;
		}
	}
}
