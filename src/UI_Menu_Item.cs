/*
 * Runs the item detail panel in the UI. It shows one item's icon, name, level, description, stack
 * count and attack, defence and hp values, and lets the player upgrade the item or trigger a use
 * action supplied by the caller. ShowItem fills the display and stores the item, the compared item
 * and a completion callback. CompareWith or CompareWithNoItem then set comparison figures. A
 * successful upgrade spends coins and copies, redraws the panel, and opens an upgrade window whose
 * anims list Update plays in sequence. GiveItemUpgradeXP sets showLevelUpIn when the player's
 * level changes, and UpgradeCloseClicked and OnHideComplete read it to open the player level-up
 * panel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using FenleLio.Audio;
using FenleLio.TextLocalization;
using FenleLio.UI;

public class UI_Menu_Item : UI_PanelBase
{
	/// <summary>
	/// Carries a string, but SetupPanel only checks the setup's type and never reads data.
	/// </summary>
	public class PanelSetup : UI_PanelBase.PanelSetupBase
	{
		public string data;

		public PanelSetup(string data)
			: base()
		{
			this.data = data;
		}
	}

	public Image frame;

	public Image icon;

	public Image upgradedIcon;

	public TextMeshProUGUI nameLabel;

	public TextMeshProUGUI description;

	public UI_Button upgradeButton;

	public TextMeshProUGUI upgradeText;

	public TextMeshProUGUI itemCount;

	public TextLocalizer itemLevel;

	public GameObject upgradeWindow;

	public TextMeshProUGUI oldAttack;

	public TextMeshProUGUI oldDefence;

	public TextMeshProUGUI oldHp;

	public TextMeshProUGUI newAttack;

	public TextMeshProUGUI newDefence;

	public TextMeshProUGUI newHp;

	public TextMeshProUGUI oldLevel;

	public TextMeshProUGUI newLevel;

	public TextMeshProUGUI bonusExpText;

	[NonSerialized]
	public Tutorial tutorial;

	public GameObject tutorialObjects;

	/// <summary>
	/// Indexed by position: 0 is attack, 1 is defence and 2 is hp, so at least three entries are
	/// required.
	/// </summary>
	public List<ItemModifierPopup> modifiers = new List<ItemModifierPopup>();

	/// <summary>
	/// Played in order by Update once allowAnimations is true. An entry triggered by END reads the
	/// entry before it, so the first entry must not use END.
	/// </summary>
	public List<UI_Menu_PlayerLevelUp.AnimationInfo> anims = new List<UI_Menu_PlayerLevelUp.AnimationInfo>();

	/// <summary>
	/// The completeCallback given to ShowItem. The close paths run it and then clear it; UseClicked
	/// and a successful upgrade run it without clearing it.
	/// </summary>
	private System.Action upgradeCallback;

	private Item usingTemplate;

	private Item currentItem;

	private List<Item> currentSet;

	/// <summary>
	/// Set only by UseClicked, so that OnHideStarted runs onUseClicked only after the player chose
	/// to use the item.
	/// </summary>
	private bool _clickedEquip;

	/// <summary>
	/// Works as a flag and is never counted down. It starts at -1, GiveItemUpgradeXP sets it to
	/// 3.5, and OnHideComplete sets it to 0 once handled. UpgradeCloseClicked acts only on values
	/// above 0.
	/// </summary>
	private float showLevelUpIn = -1f;

	public UI_Button okButton;

	public UI_Button cornerCloseButton;

	public UI_Button useButton;

	public UI_Button backToItem;

	public UI_Button closeItemButton;

	public System.Action onUseClicked;

	private int bonusXp;

	/// <summary>
	/// False while the panel opens and true only after a successful upgrade, so anims do not play
	/// before the upgrade window is shown.
	/// </summary>
	private bool allowAnimations;

	/// <summary>
	/// Any value of showLevelUpIn other than 0, including the starting -1, lets this open the
	/// level-up panel when level differs from lastLevel. The flag is zeroed even during a tutorial,
	/// but the panel opens and lastLevel is synced only outside one. Setting lastLevel stops the
	/// panel from opening again, and the level-up panel's onCompleteHide is replaced with an empty
	/// action.
	/// </summary>
	public override void OnHideComplete()
	{
		if (showLevelUpIn != 0f && GameData.GetInstance().playerData.lastLevel != GameData.GetInstance().playerData.level)
		{
			showLevelUpIn = 0f;
			if (!GameData.GetInstance().playerData.IsShowingTutorial)
			{
				UI_Menu_TopBar topBar = CanvasController.GetPanel<UI_Menu_TopBar>();
				if (topBar.gameObject.activeInHierarchy)
				{
					CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, true);
				}
				CanvasController.OpenPanel(Panels.Menu.PlayerLevelUp, delegate
				{
					UI_Menu_TopBar topBarAfter = CanvasController.GetPanel<UI_Menu_TopBar>();
					if (topBarAfter.gameObject.activeInHierarchy)
					{
						CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, true);
					}
				}, true, false);
				UI_Menu_PlayerLevelUp levelUpPanel = CanvasController.GetPanel<UI_Menu_PlayerLevelUp>();
				if (levelUpPanel != null)
				{
					levelUpPanel.onCompleteHide = delegate
					{
					};
				}
				GameData.GetInstance().playerData.lastLevel = GameData.GetInstance().playerData.level;
			}
		}
	}

	/// <summary>
	/// Steps through the anims each frame. Entries already played are skipped. An END entry waits
	/// until the previous entry's animation has stopped and none of its particles are alive, and it
	/// breaks the loop while waiting, so later entries' timers are frozen. Entries before it keep
	/// their timers running together, so their delays count from the same start rather than one
	/// after another.
	/// </summary>
	private void Update()
	{
		if (!allowAnimations)
		{
			return;
		}
		for (int i = 0; i < anims.Count; i++)
		{
			if (anims[i].hasPlayed)
			{
				continue;
			}
			if (anims[i].triggerEvent == UI_Menu_PlayerLevelUp.TriggerEvent.END)
			{
				bool animDone = false;
				bool particlesDone = false;
				if (anims[i - 1].animManager != null)
				{
					if (!anims[i - 1].animManager.IsPlaying())
					{
						animDone = true;
					}
				}
				else
				{
					animDone = true;
				}
				if (anims[i - 1].particles.Count > 0)
				{
					bool anyAlive = false;
					for (int j = 0; j < anims[i - 1].particles.Count; j++)
					{
						if (anims[i - 1].particles[j].IsAlive())
						{
							anyAlive = true;
							break;
						}
					}
					if (!anyAlive)
					{
						particlesDone = true;
					}
				}
				else
				{
					particlesDone = true;
				}
				if (!animDone || !particlesDone)
				{
					break;
				}
			}
			// The entry fires only once tempDelay is strictly greater than delay. For example, a
			// 0.5 second delay at 60 frames per second fires on the 31st frame.
			anims[i].tempDelay += Time.deltaTime;
			if (!(anims[i].tempDelay > anims[i].delay))
			{
				continue;
			}
			// Re-enables the buttons that OnShowStarted or UpgradeButtonClicked disabled for this
			// entry.
			if (anims[i].enableOkButton)
			{
				okButton.interactable = true;
				cornerCloseButton.interactable = true;
			}
			anims[i].hasPlayed = true;
			if (anims[i].animManager != null)
			{
				if (anims[i].loopAnim)
				{
					anims[i].animManager.PlayLoop(anims[i].animationName);
				}
				else
				{
					anims[i].animManager.PlayAnim(anims[i].animationName);
				}
			}
			for (int k = 0; k < anims[i].particles.Count; k++)
			{
				anims[i].particles[k].Play();
			}
		}
	}

	public override void SetupPanel(PanelSetupBase panelData)
	{
		PanelSetup panelSetup = panelData as PanelSetup;
		if (panelSetup == null)
		{
			Debug.LogError("Trying to setup panel with incorrect PanelSetup");
		}
	}

	/// <summary>
	/// Resets every anim to unplayed with a zero timer and stops its particles, so the upgrade
	/// sequence replays from the start next time.
	/// </summary>
	public override void OnShowStarted()
	{
		upgradeWindow.gameObject.SetActive(false);
		allowAnimations = false;
		for (int i = 0; i < anims.Count; i++)
		{
			anims[i].tempDelay = 0f;
			anims[i].hasPlayed = false;
			if (anims[i].enableOkButton)
			{
				okButton.interactable = false;
				cornerCloseButton.interactable = false;
			}
			for (int j = 0; j < anims[i].particles.Count; j++)
			{
				anims[i].particles[j].Stop();
			}
		}
		// onUseClicked may already have been set through SetOnUseClicked before the panel is
		// shown.
		useButton.interactable = onUseClicked != null;
		UI_Game_Hero panel = CanvasController.GetPanel<UI_Game_Hero>();
		// During the UpgradeItem or EquipItem tutorial steps, both close buttons are hidden and
		// stay hidden until the next show, so the player must follow the tutorial.
		if (GameData.GetInstance().playerData.IsShowingTutorial && (UI_Game_Hero.tutorialId == Tutorial.TutorialStepEnum.UpgradeItem || UI_Game_Hero.tutorialId == Tutorial.TutorialStepEnum.EquipItem))
		{
			cornerCloseButton.gameObject.SetActive(false);
			closeItemButton.gameObject.SetActive(false);
			return;
		}
		cornerCloseButton.gameObject.SetActive(true);
		closeItemButton.gameObject.SetActive(true);
		cornerCloseButton.interactable = true;
		closeItemButton.interactable = true;
	}

	public override void OnShowComplete()
	{
		CanvasController.OpenPanel(Panels.Menu.TopBar, null, false, false);
	}

	/// <summary>
	/// Runs the use action at most once per show, then clears it so the next opening starts without
	/// one unless SetOnUseClicked is called again.
	/// </summary>
	public override void OnHideStarted()
	{
		if (_clickedEquip && onUseClicked != null)
		{
			onUseClicked();
		}
		onUseClicked = null;
		_clickedEquip = false;
	}

	/// <summary>
	/// A null callback disables the use button. The label is searched for among the button's
	/// children, including inactive ones.
	/// </summary>
	public void SetOnUseClicked(System.Action callback, string text)
	{
		onUseClicked = callback;
		useButton.interactable = onUseClicked != null;
		TextMeshProUGUI useButtonLabel = useButton.GetComponentInChildren<TextMeshProUGUI>(true);
		if (useButtonLabel != null)
		{
			useButtonLabel.text = text;
		}
	}

	public void ClickedClose()
	{
		CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
		CanvasController.ClosePanel(Panels.Menu.Item, null, false, false);
		if (upgradeCallback != null)
		{
			upgradeCallback();
			upgradeCallback = null;
		}
	}

	public void ClickedPurchase1()
	{
	}

	/// <summary>
	/// State is stored before the null check, so a null template still replaces the callback and
	/// the compared item.
	/// </summary>
	public void ShowItem(Item template, Item currentItem, List<Item> equipedItems, System.Action completeCallback)
	{
		this.currentItem = currentItem;
		currentSet = equipedItems;
		upgradeCallback = completeCallback;
		if (template == null)
		{
			Debug.LogError("Null template was passed into item popup");
			return;
		}
		usingTemplate = template;
		icon.sprite = template.template.image;
		upgradedIcon.sprite = template.template.image;
		nameLabel.text = Localizer.GetString(template.template.Name, TextType.SwipeFighters);
		itemLevel.SetTextParams(template.template.level.ToString());
		description.text = "<b>" + Localizer.GetString(template.template.description, TextType.SwipeFighters) + "</b>";
		int attackValue = template.template.GetAttackValue();
		int defenceValue = template.template.GetDefenceValue();
		int hpValue = template.template.GetHpValue();
		// Each stat first shows a delta of zero. Upgradable items then overwrite this with the
		// gain at the next level, but only where that gain is nonzero.
		modifiers[0].SetModifier(template.template.GetAttackValue(), 0, 0f);
		modifiers[1].SetModifier(template.template.GetDefenceValue(), 0, 0f);
		modifiers[2].SetModifier(template.template.GetHpValue(), 0, 0f);
		if (template.template.CanBeUpgraded())
		{
			upgradeButton.interactable = true;
			int attackValueNextLevel = template.template.GetAttackValueNextLevel();
			if (attackValue != attackValueNextLevel)
			{
				// For example, attack 10 rising to 12 at the next level gives SetModifier(10, 2,
				// 0).
				modifiers[0].SetModifier(template.template.GetAttackValue(), attackValueNextLevel - attackValue, 0f);
			}
			int defenceValueNextLevel = template.template.GetDefenceValueNextLevel();
			if (defenceValue != defenceValueNextLevel)
			{
				modifiers[1].SetModifier(template.template.GetDefenceValue(), defenceValueNextLevel - defenceValue, 0f);
			}
			int hpValueNextLevel = template.template.GetHpValueNextLevel();
			if (hpValue != hpValueNextLevel)
			{
				modifiers[2].SetModifier(template.template.GetHpValue(), hpValueNextLevel - hpValue, 0f);
			}
			upgradeText.text = template.template.GetUpgradeCost().ToString();
		}
		else
		{
			upgradeButton.interactable = false;
			if (template.template.CanBeUpgraded())
			{
				upgradeText.text = template.template.GetUpgradeCost().ToString();
			}
			else
			{
				// For an item that cannot be upgraded, the cost is shown if cards are missing;
				// otherwise the localized "Menu_Item_Max" text is shown.
				upgradeText.text = ((!template.template.IsMissingCards()) ? Localizer.GetString("Menu_Item_Max", TextType.SwipeFighters) : template.template.GetUpgradeCost().ToString());
			}
		}
		itemCount.text = template.template.stackCount.ToString();
		if (frame != null)
		{
			frame.sprite = GameData.GetInstance().GetFrame(template.template);
		}
	}

	/// <summary>
	/// Each difference is the shown item's value minus the other item's value. For example, attack
	/// 12 against 9 gives +3. When all three differences are zero, the comparison marks are left as
	/// they were.
	/// </summary>
	public void CompareWith(ItemTemplate other)
	{
		if (usingTemplate == null)
		{
			return;
		}
		int attackValue = usingTemplate.template.GetAttackValue();
		int defenceValue = usingTemplate.template.GetDefenceValue();
		int hpValue = usingTemplate.template.GetHpValue();
		int attackDiff = attackValue - other.GetAttackValue();
		int defenceDiff = defenceValue - other.GetDefenceValue();
		int hpDiff = hpValue - other.GetHpValue();
		if (hpDiff != 0 || defenceDiff != 0 || attackDiff != 0)
		{
			modifiers[0].SetCompare(attackDiff);
			modifiers[1].SetCompare(defenceDiff);
			modifiers[2].SetCompare(hpDiff);
		}
	}

	/// <summary>
	/// Compares against an empty slot by showing the full values as the difference. It requires an
	/// earlier ShowItem with a non-null template.
	/// </summary>
	public void CompareWithNoItem()
	{
		int attackValue = usingTemplate.template.GetAttackValue();
		int defenceValue = usingTemplate.template.GetDefenceValue();
		int hpValue = usingTemplate.template.GetHpValue();
		modifiers[0].SetCompare(attackValue);
		modifiers[1].SetCompare(defenceValue);
		modifiers[2].SetCompare(hpValue);
	}

	/// <summary>
	/// Closes the top bar, then returns to the previous panel, then refreshes the hero panel's
	/// stats summary. The summary gets the true argument when UI_Game_Hero.showItems is set.
	/// </summary>
	public void UseClicked()
	{
		_clickedEquip = true;
		GameAnalyticsManager.ItemEquip(usingTemplate.template.type, usingTemplate.template.Id);
		CanvasController.ClosePanel(Panels.Menu.TopBar, delegate
		{
			UI_Game_Main mainPanel = CanvasController.GetPanel<UI_Game_Main>();
			CanvasController.ReturnToPreviousPanel(delegate
			{
				UI_Game_Hero heroPanel = CanvasController.GetPanel<UI_Game_Hero>();
				if (heroPanel != null)
				{
					if (UI_Game_Hero.showItems)
					{
						heroPanel.UpdateStatsSummary(true);
					}
					else
					{
						heroPanel.UpdateStatsSummary();
					}
				}
			});
		}, false, false);
		if (GameData.GetInstance().playerData.IsShowingTutorial)
		{
			UI_Game_Hero panel = CanvasController.GetPanel<UI_Game_Hero>();
		}
		if (!GameData.GetInstance().playerData.IsShowingTutorial && upgradeCallback != null)
		{
			upgradeCallback();
		}
	}

	/// <summary>
	/// The upgrade needs both enough soft currency and at least GetStackUpgradeCost copies in the
	/// stack. For example, with a cost of 100, 250 coins and 3 of 2 required copies, the player is
	/// left with 150 coins.
	/// </summary>
	public void UpgradeButtonClicked()
	{
		if (tutorial != null && GameData.GetInstance().playerData.IsShowingTutorial)
		{
			tutorial.TutorialClosed();
			tutorialObjects.SetActive(false);
		}
		bool hasEnoughCoins = GameData.GetInstance().playerData.softCurrency >= usingTemplate.template.GetUpgradeCost();
		if (hasEnoughCoins && usingTemplate.template.stackCount >= usingTemplate.template.GetStackUpgradeCost())
		{
			// Coins are deducted and logged before LevelUpItem, and the redraw after it reads the
			// item's new values.
			GameData.GetInstance().playerData.softCurrency -= usingTemplate.template.GetUpgradeCost();
			GameAnalyticsManager.CoinsSpent(usingTemplate.template.GetUpgradeCost(), "Ugraded_" + usingTemplate.template.type.ToString());
			GameData.GetInstance().playerData.LevelUpItem(usingTemplate.template, usingTemplate.template.GetStackUpgradeCost());
			// Re-runs ShowItem with the stored state to refresh the display, then restores
			// whichever comparison the stored item calls for.
			ShowItem(usingTemplate, currentItem, currentSet, upgradeCallback);
			if (this.currentItem != null)
			{
				CompareWith(this.currentItem.template);
			}
			else
			{
				CompareWithNoItem();
			}
			upgradeWindow.SetActive(true);
			allowAnimations = true;
			// Re-arms the anims the same way OnShowStarted does, now with allowAnimations true so
			// Update starts the sequence.
			for (int i = 0; i < anims.Count; i++)
			{
				anims[i].tempDelay = 0f;
				anims[i].hasPlayed = false;
				if (anims[i].enableOkButton)
				{
					okButton.interactable = false;
					cornerCloseButton.interactable = false;
				}
				for (int j = 0; j < anims[i].particles.Count; j++)
				{
					anims[i].particles[j].Stop();
				}
			}
			GameAnalyticsManager.ItemUpgrade(usingTemplate.template.type, usingTemplate.template.Id, usingTemplate.template.level);
			// Old values come from the last-level getters and level minus one; new values come
			// from the item's current level.
			oldAttack.text = usingTemplate.template.GetAttackValueLastLevel().ToBoldString();
			oldDefence.text = usingTemplate.template.GetDefenceValueLastLevel().ToBoldString();
			oldHp.text = usingTemplate.template.GetHpValueLastLevel().ToBoldString();
			newAttack.text = usingTemplate.template.GetAttackValue().ToBoldString();
			newDefence.text = usingTemplate.template.GetDefenceValue().ToBoldString();
			newHp.text = usingTemplate.template.GetHpValue().ToBoldString();
			oldLevel.text = (usingTemplate.template.level - 1).ToBoldString();
			newLevel.text = usingTemplate.template.level.ToBoldString();
			Debug.Log("Upgrade");
			if (!GameData.GetInstance().playerData.IsShowingTutorial && upgradeCallback != null)
			{
				upgradeCallback();
			}
			SoundManager.PlaySingleFire("OpenChest", 0f);
			BottomBar.UpdateIcons();
		}
		else
		{
			// On confirm, upgradeCallback is cleared in the item panel's close completion so it is
			// not run when the shop opens.
			UI_Alert_Generic.Open(UI_Alert_Generic.Alert2Button.NotEnoughCoinsGoToShopConfirm, delegate
			{
				CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
				CanvasController.ClosePanel(Panels.Menu.Item, delegate
				{
					upgradeCallback = null;
					BottomBar.ourInstance.ShowShop();
				}, false, false);
			}, null, true, true);
		}
	}

	/// <summary>
	/// In the tutorial, this moves the step to EquipItem and points the tutorial at the use button,
	/// using the hero panel's third tutorial message.
	/// </summary>
	public void UpgradeOkClicked()
	{
		upgradeWindow.SetActive(false);
		if (tutorial != null && GameData.GetInstance().playerData.IsShowingTutorial)
		{
			tutorial.TutorialClosed();
			UI_Game_Hero.tutorialId = Tutorial.TutorialStepEnum.EquipItem;
			tutorialObjects.SetActive(true);
			tutorial.ShowTutorial("EquipItem", null, false);
			UI_Game_Hero panel = CanvasController.GetPanel<UI_Game_Hero>();
			tutorial.SetTarget(0, useButton.transform as RectTransform, null);
			tutorial.SetDescription(Localizer.GetString(panel.tutorialMessages[2], TextType.SwipeFighters), -1);
		}
	}

	/// <summary>
	/// When GiveItemUpgradeXP flagged a level change, this force-closes the item panel and opens
	/// the level-up panel directly. Syncing lastLevel then stops OnHideComplete from opening it a
	/// second time. Otherwise the normal close lets OnHideComplete decide.
	/// </summary>
	public void UpgradeCloseClicked()
	{
		if (showLevelUpIn > 0f && !GameData.GetInstance().playerData.IsShowingTutorial && GameData.GetInstance().playerData.lastLevel != GameData.GetInstance().playerData.level)
		{
			CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
			CanvasController.ForceClosePanel(Panels.Menu.Item, null, false, false);
			upgradeWindow.SetActive(false);
			CanvasController.OpenPanel(Panels.Menu.PlayerLevelUp, null, true, false);
			GameData.GetInstance().playerData.lastLevel = GameData.GetInstance().playerData.level;
		}
		else
		{
			upgradeWindow.SetActive(false);
			CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
			CanvasController.ClosePanel(Panels.Menu.Item, null, false, false);
		}
		if (upgradeCallback != null)
		{
			upgradeCallback();
			upgradeCallback = null;
		}
	}

	/// <summary>
	/// The experience comes from GetLevelUpXp with the item's level minus one and its DropRate. It
	/// is added to the player's exp and shown as bonus text. A lastLevel of 0 is treated as 1
	/// before the levels are compared.
	/// </summary>
	public void GiveItemUpgradeXP()
	{
		XPShower xpShower = GetComponentInChildren<XPShower>(true);
		if (xpShower != null)
		{
			// Delays this panel's experience display update by 0.7 seconds. The child component is
			// searched for including inactive ones.
			xpShower.delayToUpdate = 0.7f;
		}
		int levelUpXp = GameData.GetInstance().GetLevelUpXp(usingTemplate.template.level - 1, usingTemplate.template.DropRate);
		bonusExpText.text = "+" + levelUpXp.ToBoldString();
		GameData.GetInstance().playerData.exp += levelUpXp;
		GameAnalyticsManager.ExpAcquired(levelUpXp, "ItemUpgradeExp");
		if (GameData.GetInstance().playerData.lastLevel == 0)
		{
			GameData.GetInstance().playerData.lastLevel = 1;
		}
		if (GameData.GetInstance().playerData.level != GameData.GetInstance().playerData.lastLevel)
		{
			showLevelUpIn = 3.5f;
		}
	}
}
