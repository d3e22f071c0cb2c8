/*
 * One stat row (attack, defence or hp) of the item popup: the item's value, what the next upgrade
 * adds, and how the item compares with the one now equipped (green when better, red when worse).
 */
using TMPro;
using UnityEngine;

public class ItemModifierPopup : MonoBehaviour
{
	public TextMeshProUGUI valueText;
	public TextMeshProUGUI modifierText;
	public TextMeshProUGUI compareText;
	public Color betterColor = Color.green;
	public Color worseColor = Color.red;

	/// <summary>
	/// Shows the value and, when the upgrade changes it, the change; the comparison is hidden
	/// until SetCompare.
	/// </summary>
	public void SetModifier(int value, int modifier, float percentage)
	{
		valueText.text = value.ToBoldString();
		modifierText.gameObject.SetActive(modifier != 0);
		modifierText.text = ("+" + modifier).ToBoldString();
		compareText.gameObject.SetActive(false);
	}

	public void SetCompare(int difference)
	{
		compareText.gameObject.SetActive(difference != 0);
		compareText.text = ((difference > 0 ? "+" : string.Empty) + difference).ToBoldString();
		compareText.color = difference > 0 ? betterColor : worseColor;
	}
}
