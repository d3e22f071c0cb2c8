/*
 * Shows a purchase ad panel for one of three deals. SetupPanel takes the deal from a PS object,
 * and Setup picks the matching background and content texts. The price text comes from IAPManager
 * once in-app billing is available, either in OnEnable or through Update polling until it is.
 * Closing or buying returns to the previous panel, and buying then opens the shop.
 */
using UnityEngine;
using FenleLio.UI;
using System.Collections.Generic;
using FenleLio.Singletons;

public class UI_Menu_IAPAd : UI_PanelBase
{
	public class PS : PanelSetupBase
	{
		public AdDeal dealType;

		public PS(AdDeal deal)
		{
			dealType = deal;
		}
	}

	/// <summary>
	/// Values double as indices into backgroundImages; Length counts the deals.
	/// </summary>
	public enum AdDeal
	{
		Halloween = 0,
		Robot = 1,
		StarterPack = 2,
		Length = 3
	}

	public TMPro.TextMeshProUGUI buyText;
	AdDeal dealType;
	public UnityEngine.UI.Image backgroundImage;
	public List<UnityEngine.UI.Image> backgroundImages;
	bool _priceSet = false;

	public GameObject allText;

	public TMPro.TextMeshProUGUI gems;
	public GameObject plusSign1;
	public TMPro.TextMeshProUGUI gold;
	public TMPro.TextMeshProUGUI items;
	public GameObject plusSign2;
	public TMPro.TextMeshProUGUI character;

	public GameObject LimitedEdition;

    public override void SetupPanel(PanelSetupBase panelData)
    {
		// Any other setup type is rejected, and the panel keeps its previous deal.
		PS dat = panelData as PS;
		if(dat == null) {
			Debug.LogError("Incorrect panel setup!");
			return;
		}
		this.Setup(dat.dealType);
	}

	void OnEnable()
	{
		// Assignment, not comparison: _priceSet records availability, and while it is false Update
		// keeps polling and sets the price later.
		if (_priceSet = IAPManager.IsIABAvailable()) {
			SetPriceText ();
		} else {
			buyText.text = "-";
		}
	}

	void Setup(AdDeal deal)
	{
		dealType = deal;

		foreach (var image in backgroundImages)
		{
			image.gameObject.SetActive(false);
		}
		// Requires backgroundImages ordered like AdDeal, with one entry per deal.
		backgroundImages[(int)dealType].gameObject.SetActive(true);

		gems.gameObject.SetActive(false);
		gold.gameObject.SetActive(false);
		items.gameObject.SetActive(false);
		character.gameObject.SetActive(false);

		plusSign1.SetActive(false);
		plusSign2.SetActive(false);

		switch (dealType)
		{
			case AdDeal.Halloween:
				allText.SetActive(false);
				break;
			case AdDeal.Robot:
				// With isGold false, the robot deal shows gems, the items label and the localized
				// hero name, with both plus signs.
				SetText("550 <sprite=1>", true, "50 <sprite=0>", false, true, "Hero_Name_Robot");
				break;
			case AdDeal.StarterPack:
				if(LimitedEdition != null) LimitedEdition.SetActive(false);
				break;
			default:
				Debug.LogError("Unknown Dealtype? " + dealType.ToString());
				break;
		}
	}

	public override void OnHideComplete()
	{
		var mainPanel = CanvasController.GetPanel<UI_Game_Main>();
		if (mainPanel != null && GameData.GetInstance().playerData.IsShowingTutorial)
		{
			mainPanel.ShowChestReminder();
		}
	}

	void SetText(string gemText, bool plus1, string itemsOrGoldText, bool isGold, bool plus2, string charId)
	{
		allText.SetActive(true);

		plusSign1.SetActive(plus1);
		plusSign2.SetActive(plus2);

		// Each label shows only when it has text; gold and items get the same string, and isGold
		// picks which one is visible.
		gems.gameObject.SetActive(!string.IsNullOrEmpty(gemText));
		gold.gameObject.SetActive(isGold && !string.IsNullOrEmpty(itemsOrGoldText));
		items.gameObject.SetActive(!isGold && !string.IsNullOrEmpty(itemsOrGoldText));
		character.gameObject.SetActive(!string.IsNullOrEmpty(charId));

		gems.text = gemText;
		items.text = itemsOrGoldText;
		gold.text = itemsOrGoldText;
		character.text = FenleLio.TextLocalization.Localizer.GetString(charId);
	}

	void SetPriceText()
	{
		switch (dealType)
		{

			case AdDeal.Halloween:
				buyText.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_8_HalloweenPack);
				break;
			case AdDeal.Robot:
				buyText.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_9_RobotPack);
				break;
            case AdDeal.StarterPack:
                // Whole days since account creation, truncated, so 4.7 days counts as 4.
                var daysSince = (int)(GameManager.Instance.GetServerTime(null) - GameData.GetInstance().playerData.AccountCreatedTime).TotalDays;
                // Days 2, 4, 6 and so on get the cheap pack; days 0, 1, 3 and 5 get the regular
                // one.
                if (daysSince >= 2 && daysSince % 2 == 0) // Two days since create time and should show cheap
                {
                    buyText.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_10_StarterPackCheap);
                }
                else
                {
                    buyText.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack);
                }
				break;
			default:
				Debug.LogError("'dealType' not added in UI_Menu_IAPAd");
				break;
		}
	}

	protected void Update()
	{
		// Polls until billing is available, then sets the price once.
		if(_priceSet || !IAPManager.IsIABAvailable()) return;
		SetPriceText ();
		_priceSet = true;
	}

	public void ClickedClose()
	{
		CanvasController.ReturnToPreviousPanel();
	}

	public void OnClickedBuy()
	{
		// Opens the shop only after the panel has returned.
		CanvasController.ReturnToPreviousPanel(() =>
		{
			BottomBar.ourInstance.ShowShop();
		});
	}
}
