/*
 * Confirmation panel for spending gems, either to buy coins or to skip a chest wait. Callers use
 * one of two public Show overloads; each picks the item type and passes everything to a shared
 * private Show. That method sets the header icon, the texts and the button sprite, and stores the
 * cost, the reward and the accept and decline callbacks. BuyClicked reads those stored values
 * later: if the player lacks gems it opens an alert that points to the shop, otherwise it deducts
 * the gems, logs analytics and closes the panel with the accept callback. Closing without buying
 * passes the decline callback instead.
 */
using System;
using System.Collections.Generic;
using TMPro;
using FenleLio.Singletons;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu_Shop : UI_PanelBase
{
	#region DATA
	public enum ShopIconType
	{
		Gold,
		GoldBucket,
		GoldChest,
		Gems,
		GemBucket,
		GemChest,
		ChestUnlock
	}

	public enum ShopItemType
	{
		GemsToCoins,
		ChestSkipWait
	}
	#endregion
	public List<Image> headerIcon = new List<Image>();	//0=Gold, 1=GoldBag, 2=GoldChest, 3=Gems, 4=GemsBointsBag, 5=GemsCasket, 6=Unlock
	public TextMeshProUGUI GemCost;
	public TextMeshProUGUI headerText;
	public TextMeshProUGUI descriptionText;
	public Button buyButton;
	public Image buttonImage;
	public Sprite canPayButton;
	public Sprite cannotPayButton;

	System.Action onAcceptPayment;
	System.Action onDeclinePayment;
	ShopItemType itemType;
	int goldGiven;
	int gemCost;

	/// <summary>
	/// OnShowComplete sets this back to true after every show, so turning off the top bar lasts for
	/// one opening only.
	/// </summary>
	public bool openTopBar = true;
	public bool inShopScene = true;
	/// <summary>
	/// Set by Show; when it is false, both Buy and Close leave the top bar open.
	/// </summary>
	bool closeTopBar = true;
	#region Panel Controls

	public class PanelSetup : PanelSetupBase
	{
		public string data;

		public PanelSetup(string data)
		{
			this.data = data;
		}
	}

	public override void SetupPanel(PanelSetupBase panelData)
	{
		PanelSetup setup = panelData as PanelSetup;
		if (setup is null)
		{
			Debug.LogError("Trying to setup panel with incorrect PanelSetup");
			return;
		}
	}

	public void Show(ShopIconType showImage, int reward, int cost, string header, string description, System.Action onAccept = null, System.Action onDecline = null, bool closeTop = true, bool isShopScene = false)
	{
		Show(showImage, ShopItemType.GemsToCoins, reward, cost, header, description, onAccept, onDecline, closeTop, isShopScene);
	}

	/// <summary>
	/// This overload has no gold reward, always uses ChestSkipWait and takes both callbacks with no
	/// defaults.
	/// </summary>
	public void Show(ShopIconType showImage, int cost, string header, string description, System.Action onAccept, System.Action onDecline, bool closeTop = true, bool isShopScene = false)
	{
		Show(showImage, ShopItemType.ChestSkipWait, 0, cost, header, description, onAccept, onDecline, closeTop, isShopScene);
	}

	void Show(ShopIconType showImage, ShopItemType item, int rewardGold, int costGems, string header, string description, System.Action onAccept, System.Action onDecline, bool closeTop = true, bool isShopScene = false)
	{
		inShopScene = isShopScene;
		closeTopBar = closeTop;

		for (int i = 0; i < headerIcon.Count; i++)
		{
			// The icon list is indexed by the ShopIconType value, so its order must match the
			// enum; only the icon at that index is enabled.
			headerIcon[i].gameObject.SetActive((int)showImage == i);
		}

		headerText.text = header;
		descriptionText.text = description;
		GemCost.text = costGems.ToString();


		// Affordability changes only the button sprite; the button can still be pressed, and
		// BuyClicked checks the balance again.
		if (costGems <= GameData.GetInstance().playerData.hardCurrency)
		{
			buttonImage.sprite = canPayButton;
		}
		else
		{
			buttonImage.sprite = cannotPayButton;
		}

		goldGiven = rewardGold;
		gemCost = costGems;
		itemType = item;
		onAcceptPayment = onAccept;
		onDeclinePayment = onDecline;
	}

	public override void OnShowStarted()
	{
	}
	public override void OnShowComplete()
	{
		if (!SingletonLoad<CanvasController>.Instance.IsPanelActive<UI_Menu_TopBar>() && openTopBar)
		{
			CanvasController.OpenPanel(Panels.Menu.TopBar, null, false, false);
		}
		openTopBar = true;
	}

	public override void OnHideStarted()
	{
	}
	public override void OnHideComplete()
	{
	}

	public void ClickedClose()
	{
		if (closeTopBar && SingletonLoad<CanvasController>.Instance.IsPanelActive<UI_Menu_TopBar>())
		{
			CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
		}

		CanvasController.ClosePanel(Panels.Menu.Shop, onDeclinePayment, false, false);
	}

	public void BuyClicked()
	{
		if (closeTopBar && SingletonLoad<CanvasController>.Instance.IsPanelActive<UI_Menu_TopBar>())
		{
			CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
		}

		if (GameData.GetInstance().playerData.hardCurrency < gemCost)
		{
			// The confirm action navigates only outside the shop scene: it closes the top bar and
			// all non-UI panels, then opens the shop.
			Action notEnoughGemsConfirm = (() =>
			{
				if (!inShopScene)
				{
					if (SingletonLoad<CanvasController>.Instance.IsPanelActive<UI_Menu_TopBar>())
					{
						CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
					}
					CanvasController.CloseAllNonUIPanels(() =>
					{
						BottomBar.ourInstance.ShowShop();
					});
				}
			});

			Action notEnoughGemsGoToShopCancel = (() =>
			{
				CanvasController.ReturnToPreviousPanel();
			});

			// In the shop scene a single OK alert is shown, and its action does nothing there
			// because inShopScene is true.
			if (inShopScene)
			{
				UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.NotEnoughGemsGoToShopOk, notEnoughGemsConfirm);
				return;
			}

			UI_Alert_Generic.Open(UI_Alert_Generic.Alert2Button.NotEnoughGemsGoToShopConfirm, notEnoughGemsConfirm, notEnoughGemsGoToShopCancel);
			return;
		}

		switch (itemType)
		{
			case ShopItemType.GemsToCoins:
				// Gems are deducted before the panel closes; after it closes, the coins are handed
				// to the reward panel as a GoldReward and onAccept runs.
				GameData.GetInstance().playerData.hardCurrency -= gemCost;
				CanvasController.ClosePanel(Panels.Menu.Shop, () =>
				{
					CanvasController.OpenPanel(Panels.Menu.RewardOpen, null, true, false);
					var panel = CanvasController.GetPanel<UI_Menu_RewardOpen>();

					if (panel != null)
					{
						var soft = new CustomReward();
						soft.mainReward = new GoldReward(){
							Amount = goldGiven
						};
						panel.AddCustomReward(soft);
					}

					onAcceptPayment?.Invoke();
				}, false, false);
				GameAnalyticsManager.GemsSpent(gemCost, "GemsToCoins");
				GameAnalyticsManager.CoinsAcquired(goldGiven, "GemsToCoins");
				break;
			case ShopItemType.ChestSkipWait:
				GameAnalyticsManager.GemsSpent(gemCost, "ChestSkipWait");
				GameData.GetInstance().playerData.hardCurrency -= gemCost;
				// For a chest skip, the accept callback is passed straight to ClosePanel, with no
				// reward panel in between.
				CanvasController.ClosePanel(Panels.Menu.Shop, onAcceptPayment, false, false);
				break;
			default:
				break;
		}
	}
	#endregion
	#region Internal
	#endregion
}
