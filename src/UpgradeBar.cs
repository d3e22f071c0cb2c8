/*
 * Upgrade bar that tints its images, sizes its rect by the ratio of current to maximum value, and
 * labels it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBar : MonoBehaviour
{
	public TextMeshProUGUI label;

	public List<Image> images;

	public Vector2 rectSizes;

	public RectTransform rectToUse;

	public Color full;

	public Color notFull;

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; found images are
	/// appended to the list, not replacing it.
	/// </summary>
	public void Reset()
	{
		label = GetComponentInChildren<TextMeshProUGUI>();
		images.AddRange(GetComponentsInChildren<Image>());
		rectToUse = transform as RectTransform;
	}

	public void SetValue(int currentVal, int maxVal, bool isMaxUpgraded = false)
	{
		for (int i = 0; i < images.Count; i++)
		{
			images[i].color = ((currentVal < maxVal) ? notFull : full);
		}
		// The ratio is clamped, e.g. 3 of 5 gives 0.6 and 7 of 5 gives 1.
		rectToUse.SetWidth(rectSizes.Lerp(Mathf.Clamp01((float)currentVal / maxVal)));
		if (isMaxUpgraded)
		{
			label.text = currentVal.ToBoldString();
		}
		else
		{
			label.text = (currentVal + " / " + maxVal).ToBoldString();
		}
	}
}
