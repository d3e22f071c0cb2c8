/*
 * Drives the in-game shop panel: it fills price and amount labels, shows three scheduled items
 * bought with soft currency, and starts store purchases for gem bundles, gold bundles, chests and
 * one-time packs. Init runs on Start and again each time the panel begins to show, right after
 * UpdateItemsInShop has refreshed the item slots. Balancing values come from the shopPrices array,
 * while real-money prices come from IAPManager. Store purchases share one pattern: open the loader
 * panel, start a seven-second timeout coroutine, then close the loader when the purchase callback
 * or the timeout arrives first. Which packs are visible depends on the packs already bought and on
 * the day count since account creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenleLio;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using FenleLio.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_Game_Shop : UI_PanelBase
{

    public class PanelSetup : PanelSetupBase
    {
        public string data;
        public PanelSetup(string data)
        {
            this.data = data;
        }
    }

	//Bottom bar
	public GameObject bottomBar;
	BottomBar currentBotBar;

	public TextMeshProUGUI pileGemPrice;
	public TextMeshProUGUI bucketGemPrice;
	public TextMeshProUGUI chestGemPrice;

	//Packs
	public IAPPackElement halloweenPack;
	public IAPPackElement robotPack;

	public IAPPackElement starterPack;
	public IAPPackElement followupPack;

	public IAPPackElement weekendPack1;
	public IAPPackElement weekendPack2;
    public IAPPackElement cheaperStarterPack;
    /// <summary>
    /// Only the editor context-menu helper AddDayBy1 advances and reads this value; the shop logic
    /// itself uses server time.
    /// </summary>
    DateTime createdTime = new DateTime(2017, 11, 10);

	//Items
	public Item[] items;

	public TextMeshProUGUI pileGemAmount;
	public TextMeshProUGUI bucketGemAmount;
	public TextMeshProUGUI chestGemAmount;

	public TextMeshProUGUI GoldChestPrice;
    public TextMeshProUGUI SilverChestPrice;

	public TextMeshProUGUI pileGoldPrice;
	public TextMeshProUGUI bucketGoldPrice;
	public TextMeshProUGUI chestGoldPrice;

	public TextMeshProUGUI pileGoldAmount;
	public TextMeshProUGUI bucketGoldAmount;
	public TextMeshProUGUI chestGoldAmount;

    /// <summary>
    /// End of the Halloween window; IsHalloween and HalloweenLeft measure the current server time
    /// against it.
    /// </summary>
    public static DateTime halloweenEnd = new DateTime(2017, 11, 10);

    bool shouldInit;

    // =============================================================

    public static int _GoldChestPrice
    {
        get
        {
            // Each of these static getters reads one fixed index of the balancing shopPrices array
            // on every access. PlayFabHandler.instance and its balancing data must therefore be
            // loaded before any label or purchase uses them, and the array must reach the highest
            // index read, 18.
            return PlayFabHandler.instance.balancing.shopPrices[1];
        }
    }

    public static int _SilverChestPrice
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[3];
        }
    }

    public static int _pileGoldPrice
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[5];
        }
    }

    public static int _bucketGoldPrice
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[8];
        }
    }

    public static int _chestGoldPrice
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[11];
        }
    }

    public static int _pileGoldAmount
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[6];
        }
    }

    public static int _bucketGoldAmount
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[9];
        }
    }

    public static int _chestGoldAmount
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[12];
        }
    }

    public static int _pileGemAmount
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[14];
        }
    }

    public static int _bucketGemAmount
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[16];
        }
    }

    public static int _chestGemAmount
    {
        get
        {
            return PlayFabHandler.instance.balancing.shopPrices[18];
        }
    }

	void Start()
    {
        // OnShowStarted runs Init again on every show, so labels are filled both here and each
        // time the panel opens.
        Init();
	}

	void Awake()
    {
	}

    // =============================================================

    public override void OnShowStarted()
    {
        // Item slots are refreshed before Init relabels prices and packs.
        UpdateItemsInShop();
        Init();
    }

    void UpdateItemsInShop()
    {
        // Loads scheduled item group 0; a null result returns early and leaves the three slots as
        // they were after the last show.
        var pair = ItemSchedule.LoadScheduledItemsInShop(0);
        
        if(pair == null)
        {
            return;
        }

        // Expects the schedule to hold at least three entries and items at least three elements;
        // the flag is true once a slot has 10 or more purchases.
        SetupItem(GameData.GetInstance().GetItem(pair.data[0].itemId), items[0], pair.data[0].itemsPurchased >= 10);
        SetupItem(GameData.GetInstance().GetItem(pair.data[1].itemId), items[1], pair.data[1].itemsPurchased >= 10);
        SetupItem(GameData.GetInstance().GetItem(pair.data[2].itemId), items[2], pair.data[2].itemsPurchased >= 10);
    }

    /// <summary>
    /// Binds a template to a slot with a buy callback that captures the slot itself, so a click
    /// calls ClickedBuyItem for that same slot. A null template, for example an id GameData cannot
    /// resolve, hides the slot instead.
    /// </summary>
    void SetupItem(ItemTemplate template, Item item, bool boughtAllAvailable = false)
    {
        if (template != null)
        {
            item.Initialize(template, () => 
            {
                ClickedBuyItem(item);
            }, item.transform.parent, false);
        }
        else
        {
            item.gameObject.SetActive(false);
        }
    }

    public override void OnShowComplete()
    {

    }

    public override void OnHideStarted()
    {

    }

    public override void OnHideComplete()
    {

    }

    public void ClickedBackToMenu()
    {
    }

    /// <summary>
    /// Sets up the starter offer, the pack reward values and every price label. The starter branch
    /// runs only while neither the regular nor the cheaper starter pack is recorded as bought;
    /// otherwise both starter elements keep whatever active state they had, which UpdatePackState
    /// sets after a pack purchase.
    /// </summary>
    void Init()
    {
        //if the player doesn't have the regular start pack
        if (!GameData.GetInstance().HasBoughtIAPPackage(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack.ToString()))
        {
            //if the player doesn't have the cheap start pack
            if (!GameData.GetInstance().HasBoughtIAPPackage(IAPManager.ShopItem.SWIPE_IAP_10_StarterPackCheap.ToString()))
            {
                var currentTime = GameManager.Instance.GetServerTime();

                // On even day counts from day 2 the cheaper pack replaces the regular one and
                // counts down to 23:59:59 of the current server day.
                if (ShowCheaperStarterPack())
                {
                    cheaperStarterPack.gameObject.SetActive(true);
                    starterPack.gameObject.SetActive(false);
                    // Setup receives the regular starter price and the balancing entry at index 9;
                    // SetUpSale then receives the cheaper pack's store price.
                    cheaperStarterPack.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack), PlayFabHandler.instance.balancing.shopPrices[9].ToString(), string.Empty);
                    cheaperStarterPack.SetUpSale(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_10_StarterPackCheap));
                    cheaperStarterPack.StartCountDown(new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 23, 59, 59));

                }
                else
                {
                    cheaperStarterPack.gameObject.SetActive(false);
                    starterPack.gameObject.SetActive(true);
                    starterPack.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack), PlayFabHandler.instance.balancing.shopPrices[9].ToString(), string.Empty);
                }


            }

        }

        
        // Reward values for these packs are fixed strings here rather than balancing entries.
        followupPack.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_5_FollowUpPack), "20000", "900");

        weekendPack1.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_6_Weekend1Pack), "100000", "3600");
        weekendPack2.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_7_Weekend2Pack), "100000", "4500");
        halloweenPack.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_8_HalloweenPack), "5000", "666");
        robotPack.Setup(IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_9_RobotPack), "50", "550");

		// Gem bundles are real-money items, so their labels show the store price string from
		// IAPManager.
		pileGemPrice.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_1_PileOfGems);
		bucketGemPrice.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_2_BucketOfGems);
		chestGemPrice.text = IAPManager.GetPrice(IAPManager.ShopItem.SWIPE_IAP_3_ChestOfGems);

        // Balancing numbers get the TextMeshPro inline sprite tag for sprite index 0 appended; a
        // value of 300 renders as 300 followed by that sprite.
        GoldChestPrice.text = _GoldChestPrice + " <sprite=0>";
        SilverChestPrice.text = _SilverChestPrice + " <sprite=0>";

		pileGoldPrice.text = _pileGoldPrice + " <sprite=0>";
		bucketGoldPrice.text = _bucketGoldPrice + " <sprite=0>";
		chestGoldPrice.text = _chestGoldPrice + " <sprite=0>";

		pileGemAmount.text = _pileGemAmount + " <sprite=0>";
		bucketGemAmount.text = _bucketGemAmount + " <sprite=0>";
		chestGemAmount.text = _chestGemAmount + " <sprite=0>";

		// Gold amounts are shown as plain numbers without the sprite suffix.
		pileGoldAmount.text = _pileGoldAmount.ToString();
		bucketGoldAmount.text = _bucketGoldAmount.ToString();
		chestGoldAmount.text = _chestGoldAmount.ToString();
    }

    public void PlayGameClicked()
    {
        CanvasController.OpenPanel(Panels.Menu.Reward);
    }

    /// <summary>
    /// Buys one scheduled item with soft currency. The price grows in steps of 500 with the
    /// template's drop rate cast to int: a drop rate of 0 costs 500, and 2 costs (2 + 1) * 500 =
    /// 1500.
    /// </summary>
    void ClickedBuyItem(Item item)
    {
        int itemPrice = (((int)item.template.DropRate) + 1) * 500;

        ItemSchedule schedule = GameData.GetInstance().playerData.itemSchedule;

        // The balance must be strictly greater than the price, so a player holding exactly 1500
        // for a 1500 item gets the not-enough-gold alert.
        if(GameData.GetInstance().playerData.softCurrency > itemPrice)
        {
            int amountToAdd = 1;

            // Finds the slot in schedule group 0 whose id matches. Each slot caps at 10 purchases:
            // a count of 9 becomes 10, while a count of 10 returns before any currency is spent.
            if (schedule.itemPairs[0].data[0].itemId == item.template.Id)
            {
                if (schedule.itemPairs[0].data[0].itemsPurchased + 1 > 10)
                {
                    return;
                }

                schedule.itemPairs[0].data[0].itemsPurchased += amountToAdd;
            }
            else if (schedule.itemPairs[0].data[1].itemId == item.template.Id)
            {
                if (schedule.itemPairs[0].data[1].itemsPurchased + 1 > 10)
                {
                    return;
                }

                schedule.itemPairs[0].data[1].itemsPurchased += amountToAdd;
            }
            else if (schedule.itemPairs[0].data[2].itemId == item.template.Id)
            {
                if (schedule.itemPairs[0].data[2].itemsPurchased + 1 > 10)
                {
                    return;
                }
                schedule.itemPairs[0].data[2].itemsPurchased += amountToAdd;
            }

            // Only after the cap check passes is the schedule written back, the price deducted and
            // one copy of the item added. An item whose id matches none of the three slots skips
            // the counter but is still charged and added.
            GameData.GetInstance().playerData.itemSchedule = schedule;
            GameData.GetInstance().playerData.softCurrency -= itemPrice;
            GameData.GetInstance().playerData.AddItem(item.template, 1);



            // Rebinds the slot with the same click callback, passing true as the last argument
            // instead of the false used in SetupItem.
            item.Initialize(item.template, () =>
            {
                ClickedBuyItem(item);
            }, item.transform.parent, true);

        }
        else
        {
            UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.NotEnoughGoldGoToShopOk);
        }
    }

    /// <summary>
    /// Opens the Shop panel and shows a gold offer with the pile amount and pile price, inserting
    /// the amount into the localized body text. BuyGoldBucket and BuyGoldChest follow the same
    /// steps with their own balancing values.
    /// </summary>
    public void BuyGoldCoins()
    {
        CanvasController.OpenPanel(Panels.Menu.Shop, null, true, false);

        var shop = CanvasController.GetPanel<UI_Menu_Shop>();

        shop.Show(UI_Menu_Shop.ShopIconType.Gold, _pileGoldAmount, _pileGoldPrice,
            Localizer.GetString("Alert_Shop_Gold_PileOfGold"),
            Localizer.GetString("Alert_Shop_YouWillGetGold", TextType.SwipeFighters, new string[] { _pileGoldAmount.ToString() }));
    }

    public void BuyGoldBucket()
    {
        CanvasController.OpenPanel(Panels.Menu.Shop, null, true, false);

        var shop = CanvasController.GetPanel<UI_Menu_Shop>();

        shop.Show(UI_Menu_Shop.ShopIconType.GoldBucket, _bucketGoldAmount, _bucketGoldPrice,
            Localizer.GetString("Alert_Shop_Gold_BucketOfGold"),
            Localizer.GetString("Alert_Shop_YouWillGetGold", TextType.SwipeFighters, new string[] { _bucketGoldAmount.ToString() }));
    }

    public void BuyGoldChest()
    {
        CanvasController.OpenPanel(Panels.Menu.Shop, null, true, false);

        var shop = CanvasController.GetPanel<UI_Menu_Shop>();

        shop.Show(UI_Menu_Shop.ShopIconType.GoldChest, _chestGoldAmount, _chestGoldPrice,
            Localizer.GetString("Alert_Shop_Gold_GoldChest"),
            Localizer.GetString("Alert_Shop_YouWillGetGold", TextType.SwipeFighters, new string[] { _chestGoldAmount.ToString() }));
    }

    /// <summary>
    /// Closes the loader for both the purchase callback and the timeout. StopAllCoroutines halts
    /// every coroutine on this component, including a pending LoaderTimeout, so a callback that
    /// arrives in time also cancels the timeout.
    /// </summary>
    void RemoveLoader(bool response, string msg)
    {
        StopAllCoroutines();
        CanvasController.ClosePanel(Panels.Menu.Loader, null, false, false);
    }

    IEnumerator LoaderTimeout()
    {
        // If the store has not answered within 7 seconds, the loader is closed anyway; a callback
        // that arrives later calls RemoveLoader again.
        yield return new WaitForSeconds(7.0f);
        RemoveLoader(false, string.Empty);
    }

    #region WinChests

    /// <summary>
    /// Confirms a chest priced from balancing index 1 and, on accept, opens a SuperMagic chest;
    /// BuyWinChestSilver uses index 3 and a Magic chest.
    /// </summary>
    public void BuyWinChestGold()
    {
        ConfirmWindow(UI_Menu_Shop.ShopIconType.ChestUnlock, _GoldChestPrice,
                     Localizer.GetString("Alert_Shop_Chest_Gold"),
                     Localizer.GetString("Alert_Shop_Chest_Gold_Body"),
                     () =>
                     {
                         ChestManager.Instance.OpenChest(new ChestContainer() { ChestType = ChestType.SuperMagic });
                     });
    }

    public void BuyWinChestSilver()
    {
        ConfirmWindow(UI_Menu_Shop.ShopIconType.ChestUnlock, _SilverChestPrice,
                     Localizer.GetString("Alert_Shop_Chest_Silver"),
                     Localizer.GetString("Alert_Shop_Chest_Silver_Body"),
                     () =>
                     {
                         ChestManager.Instance.OpenChest(new ChestContainer() { ChestType = ChestType.Magic });
                     });
    }

    /// <summary>
    /// Opens the Shop panel with false as its third argument, unlike the gold bundle methods, then
    /// hands onAccept to Show; the chest is opened only through that action.
    /// </summary>
    void ConfirmWindow(UI_Menu_Shop.ShopIconType iconType, int price, string header, string body, Action onAccept)
    {
        CanvasController.OpenPanel(Panels.Menu.Shop, null, false, false);

        var shop = CanvasController.GetPanel<UI_Menu_Shop>();

        shop.Show(iconType, price, header, body, onAccept, null, true);
    }

    #endregion

    #region Packs

    public void BuyStarterPack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack);
    }

    public void BuyCheaperStarterPack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_10_StarterPackCheap);
    }

    public void BuyFollowupPack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_5_FollowUpPack);
    }


    public void BuyWeekend1Pack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_6_Weekend1Pack);
    }

    public void BuyWeekend2Pack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_7_Weekend2Pack);
    }

    public void BuyHalloweenPack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_8_HalloweenPack);
    }
    public void BuyRobotPack()
    {
        BuyPack(IAPManager.ShopItem.SWIPE_IAP_9_RobotPack);
    }

    /// <summary>
    /// Starts a real-money pack purchase behind the loader. On success the pack's enum name is
    /// recorded as bought and pack visibility is recomputed; on either outcome the loader closes
    /// and the bottom bar icons refresh.
    /// </summary>
    public void BuyPack(IAPManager.ShopItem pack)
    {
        CanvasController.OpenPanel(Panels.Menu.Loader, null, true, false);
        StartCoroutine(LoaderTimeout());

        IAPManager.BuyItem(pack, (success, msg) =>
        {
            if (success)
            {
                GameData.GetInstance().BoughtIAPPackage(pack.ToString());
                UpdatePackState();
            }

            RemoveLoader(success, msg);
			BottomBar.UpdateIcons();
        });
    }
    #endregion

    /// <summary>
    /// Negative once server time passes halloweenEnd.
    /// </summary>
    public static TimeSpan HalloweenLeft()
    {
        return halloweenEnd.Subtract(GameManager.Instance.GetServerTime());
    }

    public static bool IsHalloween()
    {
        // True while any positive fraction of a day remains, and false from the moment server time
        // reaches halloweenEnd.
        return halloweenEnd.Subtract(GameManager.Instance.GetServerTime()).TotalDays > 0;
    }

    /// <summary>
    /// Recomputes which pack offers are visible after a purchase. Every pack is hidden first, then
    /// the robot pack is shown until it is bought; the halloween and weekend packs stay hidden
    /// here.
    /// </summary>
    public void UpdatePackState()
    {
        starterPack.gameObject.SetActive(false);
        followupPack.gameObject.SetActive(false);
        weekendPack1.gameObject.SetActive(false);
        weekendPack2.gameObject.SetActive(false);
        halloweenPack.gameObject.SetActive(false);
        robotPack.gameObject.SetActive(false);

        var boughtRobotPack = GameData.GetInstance().HasBoughtIAPPackage(IAPManager.ShopItem.SWIPE_IAP_9_RobotPack.ToString());
        robotPack.gameObject.SetActive(!boughtRobotPack);

        var boughtStarterPack = GameData.GetInstance().HasBoughtIAPPackage(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack.ToString());
        var boughtStarterPackCheap = GameData.GetInstance().HasBoughtIAPPackage(IAPManager.ShopItem.SWIPE_IAP_10_StarterPackCheap.ToString());
        // True only while neither starter pack has been bought, so the first branch below covers a
        // player who owns either one and shows the follow-up pack.
        var bought1stPack = !boughtStarterPack && !boughtStarterPackCheap;

        if (!bought1stPack)
        {
            starterPack.gameObject.SetActive(false);
            cheaperStarterPack.gameObject.SetActive(false);
            followupPack.gameObject.SetActive(true);
        }
        else
        {
            if(ShowCheaperStarterPack())
            {
                starterPack.gameObject.SetActive(false);
                cheaperStarterPack.gameObject.SetActive(true);
                followupPack.gameObject.SetActive(false);
            }
            else
            {
                starterPack.gameObject.SetActive(true);
                cheaperStarterPack.gameObject.SetActive(false);
                followupPack.gameObject.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// Shows a gem reward in the RewardOpen panel; if that panel cannot be fetched after opening,
    /// no reward is added.
    /// </summary>
    void ShowGraphicalGemReward(int gemAmount)
    {
        CanvasController.OpenPanel(Panels.Menu.RewardOpen);

        var panel = CanvasController.GetPanel<UI_Menu_RewardOpen>();

        if (panel == null)
            return;

        CustomReward reward = new CustomReward() { mainReward = new GemReward() { Amount = gemAmount } };

        panel.AddCustomReward(reward);
    }

    #region PurchaseGems

    public void BuyGems()
    {
        // The reward panel opens with the balancing gem amount only when the store reports
        // success; on failure only the loader is closed.
        BuyItem(IAPManager.ShopItem.SWIPE_IAP_1_PileOfGems, (success) =>
        {
            if (success == false)
                return;

            ShowGraphicalGemReward(_pileGemAmount);
        });
    }

    public void BuyGemBucket()
    {
        BuyItem(IAPManager.ShopItem.SWIPE_IAP_2_BucketOfGems, (success) =>
        {
            if (success == false)
                return;

            ShowGraphicalGemReward(_bucketGemAmount);
        });
    }

    public void BuyGemChest()
    {
        BuyItem(IAPManager.ShopItem.SWIPE_IAP_3_ChestOfGems, (success) =>
        {
            if (success == false)
                return;

            ShowGraphicalGemReward(_chestGemAmount);
        });
    }

    #endregion

    /// <summary>
    /// Shared wrapper for gem purchases. The loader closes before the optional callback runs, so
    /// any reward panel opens after the loader is gone; a null callback is allowed.
    /// </summary>
    public void BuyItem(IAPManager.ShopItem shopItem, Action<bool> callback = null)
    {
        CanvasController.OpenPanel(Panels.Menu.Loader, null, true, false);
        StartCoroutine(LoaderTimeout());

        IAPManager.BuyItem(shopItem, (success, errorStr) =>
        {
            RemoveLoader(success, errorStr);
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    /// <summary>
    /// Counts whole days since account creation in server time, truncating toward zero: 1.9 days
    /// gives 1 and false, 2.5 gives 2 and true, 3.0 gives 3 and false, and 4 gives true again, so
    /// the cheaper offer alternates day by day from day 2.
    /// </summary>
    bool ShowCheaperStarterPack()
    {
        var currentTime = GameManager.Instance.GetServerTime();
        var accountCreatedTimeValue = GameData.GetInstance().playerData.AccountCreatedTime;

        var timeDifference = currentTime - GameData.GetInstance().playerData.AccountCreatedTime;
        var totalDaysPlayed = (int)timeDifference.TotalDays;

        if (totalDaysPlayed >= 2)
        {
            return totalDaysPlayed % 2 == 0;
        }

        return false;
    }

    /// <summary>
    /// Editor context-menu helper: each use moves createdTime one day forward and logs, at error
    /// level, the whole days between it and its starting value.
    /// </summary>
    [ContextMenu("Add day by 1")]
    void AddDayBy1()
    {
        createdTime = createdTime.AddDays(1);
        var timeDifference = createdTime - new DateTime(2017, 11, 10);
        var totalDaysPlayed = (int)timeDifference.TotalDays;
        Debug.LogError("TotalDaysPlayed: " + totalDaysPlayed.ToString());
    }


    
}
