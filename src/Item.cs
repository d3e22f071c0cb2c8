/*
 * One item tile of the hero and shop screens. Initialize puts the tile under a parent and shows
 * the item's icon, rarity frame and level; an owned item can also show its card progress toward
 * the next level, an item not owned is greyed out. A tap on the tile runs the action given to
 * Initialize.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FenleLio.UI;

public class Item : MonoBehaviour
{
	public ItemTemplate template;

	public UI_Button button;
	public Image icon;
	public Image frame;
	public TextMeshProUGUI levelText;
	public GameObject progress;
	public Image progressFill;
	public TextMeshProUGUI progressText;
	public Color notOwnedColor = new Color(0.33f, 0.33f, 0.33f, 1f);

	private Action onClick;

	private void Awake()
	{
		button.onClick.AddListener(Clicked);
	}

	public void Initialize(ItemTemplate template, Action onClick, Transform parent, bool showProgress)
	{
		this.template = template;
		this.onClick = onClick;
		transform.SetParent(parent, false);
		gameObject.SetActive(true);

		bool owned = GameData.GetInstance().playerData.OwnsItem(template);
		icon.sprite = template.image;
		icon.color = owned ? Color.white : notOwnedColor;
		frame.sprite = GameData.GetInstance().GetFrame(template);
		levelText.text = owned ? template.level.ToString() : string.Empty;
		progress.SetActive(showProgress && owned);
		if (showProgress && owned)
		{
			int cost = template.GetStackUpgradeCost();
			progressFill.fillAmount = template.IsMaxUpgraded() ? 1f : Mathf.Clamp01(template.stackCount / (float)cost);
			progressText.text = template.IsMaxUpgraded() ? template.stackCount.ToString() : template.stackCount + " / " + cost;
		}
	}

	public void Clicked()
	{
		if (onClick != null)
		{
			onClick();
		}
	}
}
