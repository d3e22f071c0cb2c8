/*
 * One hero tile in the heroes grid: portrait, name and gold price. An owned hero shows no price,
 * a hero the player cannot buy yet shows a lock, and a tap on the tile (Clicked) calls the given action.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeroTemplate : MonoBehaviour
{
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI costText;
	public Image icon;
	public GameObject priceTag;
	public GameObject lockedOverlay;
	public Button button;

	private Action onClick;

	public void Setup(string heroName, string cost, Sprite heroIcon, bool purchased, bool canBuy, Transform parent, Action onClick)
	{
		transform.SetParent(parent, false);
		nameText.text = heroName;
		costText.text = cost;
		icon.sprite = heroIcon;
		priceTag.SetActive(!purchased && canBuy);
		lockedOverlay.SetActive(!purchased && !canBuy);

		this.onClick = onClick;
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(Clicked);
	}

	public void Clicked()
	{
		onClick();
	}
}
