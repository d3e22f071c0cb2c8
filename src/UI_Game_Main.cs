/*
 * Runs the main menu panel. When it is shown, it checks the client version, picks the arena to
 * display from the trophy count, and chooses one of several first-run or promotional flows: name
 * selection, starting hero, daily reward or special-deal ads. It also rebuilds the chest buttons
 * from ChestManager's slots and animates coin and gem gains. OnEnable subscribes to chest updates,
 * which rebuild the buttons through UpdateChests, and leaves any Photon room; OnDisable
 * unsubscribes. The static tutorialStep indexes both BottomBar's tutorial infos and the
 * tutorialText list, so those two lists must stay aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Audio;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using FenleLio.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class UI_Game_Main : UI_PanelBase
{
    public Image arenaImg;
    /// <summary>
    /// Scaled up by DoGainedEffect when GameData reports coins or gems gained since the last
    /// effect.
    /// </summary>
    public GameObject coinText;
    public GameObject gemsText;
    /// <summary>
    /// Template that AddEmptyChest clones under the template's own parent, so a clone's sibling
    /// index sets its place in the layout.
    /// </summary>
    public ChestButton ChestButtonPrefab;
    public DailyChallengeButton dailyChallengeButton;
    public UI_Button playButton;
    public UI_TextBox popupTextBox;

    /// <summary>
    /// Anchors passed to popupTextBox.Open so each info box points at the matching topbar element.
    /// </summary>
    public RectTransform dailyChallengeTopbarRect;
    public RectTransform dailyChestTopbarRect;
    public RectTransform trophiesTopbarRect;
    public RectTransform levelTopbarRect;
    public RectTransform shareTopbarRect;
    /// <summary>
    /// Replaced by SetTutorialChestPosition with the leftmost chest button each time the panel
    /// starts showing.
    /// </summary>
    public RectTransform chest1TopbarRect;

    public TextMeshProUGUI stageNameText;
    public TextMeshProUGUI trophies;
    /// <summary>
    /// Indexed by tutorialStep; the last entry is the completion text, which is formatted with the
    /// gold and gem reward amounts.
    /// </summary>
    public List<string> tutorialText = new List<string>();

    /// <summary>
    /// Looked up in OnShowStarted; Update reads its child count while the final tutorial step is
    /// showing.
    /// </summary>
    Transform PopupTransform;
    /// <summary>
    /// Chest buttons on screen, in creation order; UpdateChests destroys and rebuilds them, and
    /// OnShowComplete assigns each its list position as _chestSlot.
    /// </summary>
    private readonly List<ChestButton> _currentChestButtons = new List<ChestButton>();

    public override void OnHideComplete()
    {
    }

    public override void OnHideStarted()
    {
    }

    public override void OnShowComplete()
    {
        // Brings canvas layout up to date before the chest buttons are touched below.
        Canvas.ForceUpdateCanvases();
        for (int i = 0; i < _currentChestButtons.Count; i++)
        {
            if (_currentChestButtons[i].IsNew)
            {
                _currentChestButtons[i].ShowNew();
            }
            // The list position can differ from the ChestManager slot index, because UpdateChests
            // creates no button for null slots.
            _currentChestButtons[i]._chestSlot = i;
        }
        // Runs after the chest buttons are set up, so an alert it opens appears over a complete
        // panel.
        AutoUnlockChest();
    }

    /// <summary>
    /// Starts one chest's timer when the player has been away long enough. This needs every slot to
    /// hold a typed chest that is neither ready nor counting down. It takes the lowest ChestType
    /// value and compares the time since the last opening with that chest's unlock time. Example:
    /// last opened 10:00, now 14:00, unlock time 3 h; 10:00 &lt; 11:00, so the alert opens and the
    /// timer starts now.
    /// </summary>
    static void AutoUnlockChest()
    {
        var currentTime = GameManager.Instance.GetServerTime();
        var chestManager = ChestManager.Instance;
        // Any null slot, empty slot, ready chest or running timer blocks the auto-unlock.
        var onlyMediumChestsLeft = chestManager.Chests.All(chest => chest != null && chest.ChestType != ChestType.None && !chest.IsReady && !chest.IsCountingDown);
        if (onlyMediumChestsLeft)
        {
            // "Smallest" means the lowest enum value; FirstOrDefault then takes the first slot
            // holding that type.
            var smallestChestType = chestManager.Chests.Min(c => c.ChestType);
            var smallestChest = chestManager.Chests.FirstOrDefault(chest => chest.ChestType == smallestChestType);
            if (smallestChest != null)
            {
                var smallestUnlockTime = smallestChest.UnlockTime;
                if (GameData.MainWindowOpenedAt.value < currentTime - smallestUnlockTime)
                {
                    UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.AutoOpenChest);
                    chestManager.SetChestTime(smallestChest, currentTime);
                }
            }
        }

        // Written on every call, so the next check measures from this opening.
        GameData.MainWindowOpenedAt.value = currentTime;
    }


    /// <summary>
    /// Advances the shared tutorialStep by one, then shows that step's BottomBar info and its
    /// localized text. The new step must exist in both infos and tutorialText, or the indexing
    /// throws. A null target skips SetTarget for the step.
    /// </summary>
    public void UpdateTutorialStep(RectTransform aRecTransform)
    {
        tutorialStep++;

        BottomBar.ourInstance.mainTutorial.ShowTutorial(BottomBar.ourInstance.mainTutorial.infos[tutorialStep].id);
        BottomBar.ourInstance.mainTutorial.SetDescription(Localizer.GetString(tutorialText[tutorialStep], TextType.SwipeFighters));

        if (aRecTransform != null)
        {
            BottomBar.ourInstance.mainTutorial.SetTarget(tutorialStep, aRecTransform);
        }
    }

    /// <summary>
    /// Static, so it outlives panel instances; -1 means no step has been shown yet.
    /// </summary>
    public static int tutorialStep = -1;
    public override void OnShowStarted()
    {
        // Caps the frame rate at 30 while this menu is up.
        Application.targetFrameRate = 30;
        // Init may already open another panel, such as name select or update needed, before the
        // tutorial checks below run.
        Init();
        BottomBar.UpdateIcons();
        DoCoinAndGemEffect();
        List<Hero> boughtHeroes = GameData.GetInstance().playerData.boughtHeroes;
        int totalPlayedMatches = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();
        // Only the value 1 enters the completion branch, and that branch writes 2, so the
        // completion step shows once.
        bool seenFinalTutorial = PlayerPrefs.GetInt("SeenFinalTutorial", 0) == 1;
        // After the third match with the final tutorial flagged, this shows the completion step;
        // closing that step pays out the tutorial rewards.
        if (totalPlayedMatches == 3 && seenFinalTutorial)
        {
            BottomBar.ourInstance.mainTutorial.TutorialClosed();
            GameData.GetInstance().playerData.IsShowingTutorial = true;
            // Points at the last info, so a later UpdateTutorialStep would move past the end of
            // the list.
            tutorialStep = BottomBar.ourInstance.mainTutorial.infos.Count - 1;
            // Runs when the step closes. It adds the rewards both to the balances and to
            // GainedCoins/GainedGems, so the following DoCoinAndGemEffect animates the counters
            // and then zeroes those totals.
            BottomBar.ourInstance.mainTutorial.ShowTutorial("TutorialComplete", () =>
            {
                GameData.GetInstance().playerData.softCurrency += GameData.TutorialGoldReward;
                GameData.GetInstance().playerData.hardCurrency += GameData.TutorialGemReward;
                GameData.GetInstance().GainedGems += GameData.TutorialGemReward;
                GameData.GetInstance().GainedCoins += GameData.TutorialGoldReward;
                GameAnalyticsManager.GemsAcquired(GameData.TutorialGemReward, "TutorialGems");
                GameAnalyticsManager.CoinsAcquired(GameData.TutorialGoldReward, "TutorialCoins");
                isShowingSecondTutorial = false;
                GameData.GetInstance().playerData.IsShowingTutorial = false;
                BottomBar.ourInstance.mainTutorial.TutorialClosed();
                DoCoinAndGemEffect();
                popupTextBox.Open( dailyChallengeTopbarRect, "Game_Main_DailyChallenge_InfoBox", false, true);

            });
            // Turns on every child of the tutorial object so the whole step is visible.
            for (int i = 0; i < BottomBar.ourInstance.mainTutorial.transform.childCount; i++)
            {
                var child = BottomBar.ourInstance.mainTutorial.transform.GetChild(i);
                child.gameObject.SetActive(true);
            }
            // Targets this panel itself with the hand hidden, since this step has nothing to tap.
            BottomBar.ourInstance.mainTutorial.SetTarget(tutorialStep, GetComponent<RectTransform>());
            BottomBar.ourInstance.mainTutorial.handObject.SetActive(false);
            BottomBar.ourInstance.mainTutorial.SetDescription(Localizer.GetString(tutorialText[tutorialText.Count-1], TextType.SwipeFighters, new[] { GameData.TutorialGoldReward.ToString(), GameData.TutorialGemReward.ToString() }));
            PlayerPrefs.SetInt("SeenFinalTutorial", 2);
            // From here, Update closes the tutorial on the next tap or click.
            isShowingSecondTutorial = true;
        }
        else if (totalPlayedMatches == 2)
        {
            BottomBar.ourInstance.mainTutorial.TutorialClosed();
            BottomBar.ourInstance.mainTutorial.oldGuyObject.SetActive(true);
            BottomBar.ourInstance.mainTutorial.textBoxObject.SetActive(true);
            tutorialStep = 5;
            BottomBar.ourInstance.mainTutorial.ShowTutorial(BottomBar.ourInstance.mainTutorial.infos[tutorialStep].id);
            BottomBar.ourInstance.mainTutorial.SetDescription(Localizer.GetString(tutorialText[tutorialStep], TextType.SwipeFighters));
            BottomBar.ourInstance.mainTutorial.SetTarget(tutorialStep, this.playButton.transform as RectTransform);
        }
        // Runs after Init, which may have rebuilt the chest buttons, so the leftmost chest is
        // taken from the current set.
        SetTutorialChestPosition();
        // If the lookup fails, PopupTransform keeps whatever value it already had.
        Transform canvas = CanvasController.Instance.transform.Find("CanvasController");
        if (canvas != null)
        {
            PopupTransform = canvas.FindChild("Popup");
        }
    }

    /// <summary>
    /// Waits half a second through GameData.DelayedAction, then points the info box at the leftmost
    /// chest found by SetTutorialChestPosition.
    /// </summary>
    public void ShowChestReminder()
    {
        GameData.GetInstance().DelayedAction(delegate
        {
            popupTextBox.Open( chest1TopbarRect, "Game_Main_OpenChest_InfoBox", true, false);
        }, 0.5f);
    }

    /// <summary>
    /// Finds the chest button with the smallest world x. Starting from float.MaxValue makes the
    /// first button win the first comparison, and the strict &lt; keeps the earlier button on ties.
    /// With no buttons, chest1TopbarRect keeps its previous value.
    /// </summary>
    void SetTutorialChestPosition()
    {
        float firstChestPos = float.MaxValue;
        for (int i = 0; i < _currentChestButtons.Count; i++)
        {
            if (_currentChestButtons[i].transform.position.x < firstChestPos)
            {
                firstChestPos = _currentChestButtons[i].transform.position.x;
                chest1TopbarRect = _currentChestButtons[i].GetComponent<RectTransform>();
            }
        }
    }

    /// <summary>
    /// Only checks that the setup object is a PanelSetup; its data string is not read here.
    /// </summary>
    public override void SetupPanel(PanelSetupBase panelData)
    {
        PanelSetup _panelData = panelData as PanelSetup;
        if (_panelData == null)
        {
            Debug.LogError("Trying to setup panel with incorrect PanelSetup");
            return;
        }
    }

    /// <summary>
    /// ContextMenu entries can be run from the component's menu in the Unity editor.
    /// </summary>
    [ContextMenu("Add Reward")]
    public void AddReward()
    {
        CanvasController.OpenPanel(Panels.Menu.Reward);
    }

    [ContextMenu("Add 1000 Trophies")]
    public void AddTrophies()
    {
        GameAnalyticsManager.TrophiesAcquired(1000, "EditorAdd1000Trophies");
        GameData.GetInstance().playerData.trophies += 1000;
    }

    /// <summary>
    /// Uses != rather than a greater-than check, so any change in level syncs lastLevel and opens
    /// the level-up panel once. The first log prints the old level.
    /// </summary>
    public void CheckLevelUp()
    {
        if (GameData.GetInstance().playerData.level != GameData.GetInstance().playerData.lastLevel)
        {
            Debug.LogError("player level up: " + GameData.GetInstance().playerData.lastLevel);
            GameData.GetInstance().playerData.lastLevel = GameData.GetInstance().playerData.level;
            CanvasController.OpenPanel(Panels.Menu.PlayerLevelUp);
            Debug.LogError("player level up");
        }
    }

    /// <summary>
    /// Closes the shop and hero panels, then force-opens this panel.
    /// </summary>
    public void ClickedBackToMenu()
    {
        CanvasController.ClosePanel(Panels.Game.Shop);
        CanvasController.ClosePanel(Panels.Game.Hero);
        CanvasController.ForceOpenPanel(Panels.Game.Main);
    }

    /// <summary>
    /// With 10 or more wins, the count resets, the challenge is assigned back to playerData and a
    /// GoldDaily chest opens. Otherwise a popup explains the cooldown or the challenge. The button
    /// refreshes in every case.
    /// </summary>
    public void ClickedDailyChallenge()
    {
        BackendBalancing.DailyChallenge dailyChallenge = GameData.GetInstance().playerData.dailyChallenge;
        if (dailyChallenge.matchesWon >= 10)
        {
            dailyChallenge.matchesWon = 0;
            GameData.GetInstance().playerData.dailyChallenge = dailyChallenge;
            GameAnalyticsManager.DailyChallengeCompleted();
            // Opens a newly built GoldDaily container rather than one taken from the chest slots.
            ChestManager.Instance.OpenChest(new ChestContainer { ChestType = ChestType.GoldDaily }, null, null);
        }
        else if(!dailyChallenge.isChallengeReady)
        {
            popupTextBox.Open( dailyChallengeTopbarRect, "Game_Main_DailyChallengeCooldown_InfoBox", false, true);
        }
        else
        {
            popupTextBox.Open( dailyChallengeTopbarRect, "Game_Main_DailyChallenge_InfoBox", false, true);
        }
        dailyChallengeButton.UpdateContent();
    }

    public void ClickedLevel()
    {
        popupTextBox.Open(levelTopbarRect, "Game_Main_Level_InfoBox", false, false);
    }

    public void ClickedTrophies()
    {
        popupTextBox.Open( trophiesTopbarRect, "Game_Main_Trophies_InfoBox", false, false);
    }

    /// <summary>
    /// Only positive totals animate, and each is zeroed afterwards, so a repeated call does nothing
    /// until more is gained.
    /// </summary>
    public void DoCoinAndGemEffect()
    {
        if (GameData.GetInstance().GainedCoins > 0)
        {
            DoGainedEffect(coinText);
            GameData.GetInstance().GainedCoins = 0;
        }
        if (GameData.GetInstance().GainedGems > 0)
        {
            DoGainedEffect(gemsText);
            GameData.GetInstance().GainedGems = 0;
        }
    }

    public void GiveRewardClicked()
    {
        CanvasController.OpenPanel(Panels.Menu.Reward);
    }

    /// <summary>
    /// Sets exp to one above the cumulativeXpNeeded entry for the current level, and logs the
    /// difference to analytics. Example: level 3, entry 500, exp 420 gives exp 501 and logs 81. The
    /// guard keeps the index inside the list.
    /// </summary>
    [ContextMenu("Level Up")]
    public void LevelUp()
    {
        if (GameData.GetInstance().playerData.level < PlayFabHandler.instance.balancing.cumulativeXpNeeded.Count)
        {
            int expNeeded = PlayFabHandler.instance.balancing.cumulativeXpNeeded[GameData.GetInstance().playerData.level] + 1;
            GameAnalyticsManager.ExpAcquired(expNeeded - GameData.GetInstance().playerData.exp, "EditorLevelUp");
            GameData.GetInstance().playerData.exp = expNeeded;
            CheckLevelUp();
        }
    }

    public void OnDisable()
    {
        // Paired with the subscription in OnEnable, so a disabled panel does not rebuild chests.
        GameEventsManager.EventSubscription.UnSubscribeChestsUpdated(OnChestsUpdated);
    }

    public void OnEnable()
    {
        GameEventsManager.EventSubscription.SubscribeChestsUpdated(OnChestsUpdated);
        // Runs on every enable and can quit the application before the remaining steps.
        AssertApplicationSignature();
        popupTextBox.gameObject.SetActive(false);
        // Marks the room closed so Photon lets no one else join, then leaves it on returning to
        // the menu.
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.room.IsOpen = false;
            PhotonNetwork.LeaveRoom();
        }
        SoundManager.PlayMusic("Music1", 0);
        // Clears the stored opponent data from the previous match.
        GameData.GetInstance().otherPlayerDataString = null;
    }

    /// <summary>
    /// Opens the free chest only when its ReadyToOpenTime is strictly before server time; otherwise
    /// shows the cooldown popup.
    /// </summary>
    public void OpenFreeChest()
    {
        DateTime freeChestTime = ChestManager.Instance.FreeChest.ReadyToOpenTime;

        if (freeChestTime < GameManager.Instance.GetServerTime())
        {
            ChestManager.Instance.OpenChest(ChestManager.Instance.FreeChest, null, null);
        }
        else
        {
            popupTextBox.Open( dailyChestTopbarRect, "Game_Main_DailyGiftCooldown_InfoBox", false, false);
        }
    }

    public void OpenShowIncentivisedAd()
    {
        CanvasController.OpenPanel(Panels.Menu.WatchAdVideo);
    }

    public void OpenSpecialDeal(UI_Menu_IAPAd.AdDeal aDealType, GameAnalyticsManager.SpecialDealAd adTrackingEnum)
    {
        // Wraps the deal type in UI_Menu_IAPAd.PS for the panel, then records the click for
        // analytics.
        CanvasController.OpenPanel(Panels.Menu.IAPAd, new UI_Menu_IAPAd.PS(aDealType));
        GameAnalyticsManager.SpecialDealAdClicked(adTrackingEnum);
    }

    public void ShowCurrentDeal()
    {
        OpenSpecialDeal(UI_Menu_IAPAd.AdDeal.Robot, GameAnalyticsManager.SpecialDealAd.Robot);
    }

    /// <summary>
    /// The reachability check is a synchronous HTTP request. Once online, it makes sure the
    /// selected hero has a weapon equipped. If the player owns no weapon, a random common weapon is
    /// created, added to the owned items and equipped. Otherwise the first owned weapon in list
    /// order is equipped. Matchmaking opens in both cases.
    /// </summary>
    public void PlayGameClicked()
    {
        if (CheckInternetAvailability())
        {
            Hero currentHero = GameData.GetInstance().playerData.GetSelectedHero();
            List<ItemTemplate> heroEquipment = GameData.GetInstance().playerData.GetSelectedHeroEquipment().equipedItems;
            bool hasWeapon = heroEquipment.Contains(eq => eq.type == ItemTemplate.ItemType.Weapon);
            if (!hasWeapon)
            {
                if (!(GameData.GetInstance().playerData.ownedItems.Contains(eq => eq.type == ItemTemplate.ItemType.Weapon)))
                {
                    var weapon = GameData.GetInstance().GetRandomItemTemplate(ItemTemplate.ItemDropRate.Common,
                        ItemTemplate.ItemType.Weapon);
                    GameData.GetInstance().playerData.ownedItems.Add(weapon);
                    HeroEquipment selectedHeroEquipment = GameData.GetInstance().playerData.GetSelectedHeroEquipment();
                    selectedHeroEquipment.equipedItems.Add(weapon);
                    // The changed equipment is passed to SetEquipment to be stored.
                    GameData.GetInstance().SetEquipment(selectedHeroEquipment);
                }
                else
                {
                    for (int i = 0; i < GameData.GetInstance().playerData.ownedItems.Count; i++)
                    {
                        if (GameData.GetInstance().playerData.ownedItems[i].type == ItemTemplate.ItemType.Weapon)
                        {
                            HeroEquipment selectedHeroEquipment = GameData.GetInstance().playerData.GetSelectedHeroEquipment();
                            selectedHeroEquipment.equipedItems.Add( GameData.GetInstance().playerData.ownedItems[i]);
                            GameData.GetInstance().SetEquipment(selectedHeroEquipment);
                            break;
                        }
                    }
                   
                }
            }

            CanvasController.OpenPanel(Panels.Menu.Matchmaking);
        }
        else
        {
            Debug.LogError("Not connected to game server!!");
            UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.NotConnectedToServer);
        }
    }

    [ContextMenu("Reset level")]
    public void ResetLevel()
    {
        // Logs all current exp as spent before zeroing it.
        GameAnalyticsManager.ExpSpent(GameData.GetInstance().playerData.exp, "ResetLevel");
        GameData.GetInstance().playerData.exp = 0;
    }

    /// <summary>
    /// The text and URL are localized, and ExcludedShareOptions holds one element set to the enum's
    /// default value. The empty result callback ignores the outcome, and the analytics event is
    /// sent right after the view opens.
    /// </summary>
    public void Share()
    {
        ShareSheet shareSheet = new ShareSheet
        {
            Text = Localizer.GetString("Game_Main_Share_Text", TextType.SwipeFighters),
            URL = Localizer.GetString("Game_Main_Share_URL", TextType.SwipeFighters),
            ExcludedShareOptions = new eShareOptions[1]
        };

        NPBinding.Sharing.ShowView(shareSheet, delegate(eShareResult result)
        {
        });
        GameAnalyticsManager.IncentivisedEvent(GameAnalyticsManager.IncentivisedAction.MainMenuShare);
    }

    public void ShowArenas()
    {
        CanvasController.OpenPanel(Panels.Menu.Arenas);
    }

    public void ShowLeaderboard()
    {
        CanvasController.OpenPanel(Panels.Menu.Leaderboard);
    }

    public void ShowSettings()
    {
        CanvasController.OpenPanel(Panels.Menu.Settings);
    }

    public void ShowDailyReward()
    {
        CanvasController.OpenPanel(Panels.Menu.DailyReward);
    }

    /// <summary>
    /// Both coin and gem buttons open the same shop view.
    /// </summary>
    public void ShowShopCoins()
    {
        BottomBar.ourInstance.ShowShop();
    }

    public void ShowShopGems()
    {
        BottomBar.ourInstance.ShowShop();
    }

    /// <summary>
    /// Acts only while the completion step is showing. A new touch or left-button press closes the
    /// tutorial, which fires the reward callback. While the popup holder has more than one child,
    /// taps are ignored.
    /// </summary>
    public void Update()
    {
        if (isShowingSecondTutorial)
        {
            if (PopupTransform.childCount<=1)
            {
                if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
                {
                    // The TutorialComplete step's callback pays the reward when the tutorial closes.
                    BottomBar.ourInstance.mainTutorial.TutorialClosed();
                }
            }
            
        }
    }

    /// <summary>
    /// Creates a button and initializes it with the slot index so it shows that slot's chest.
    /// </summary>
    private void AddChest(int index)
    {
        var chest = AddEmptyChest(index);
        chest.Initialize(index);
    }

    /// <summary>
    /// Clones the template next to it, places the clone at the slot index among its siblings,
    /// activates it and tracks it in _currentChestButtons.
    /// </summary>
    private ChestButton AddEmptyChest(int index)
    {
        var newChest = Instantiate(ChestButtonPrefab, ChestButtonPrefab.transform.parent);
        newChest.transform.SetSiblingIndex(index);
        newChest.gameObject.SetActive(true);
        _currentChestButtons.Add(newChest);
        return newChest;
    }

    /// <summary>
    /// Set while the completion step is showing and cleared by its close callback; Update reads it.
    /// </summary>
    private bool isShowingSecondTutorial = false;
    /// <summary>
    /// Guards UpdateNetwork against opening the no-connection panel again before the connection
    /// returns.
    /// </summary>
    private bool isShowingNoConnection = false;
    private bool hasSeenShareHint = false;

    /// <summary>
    /// Reads the running Android package's signing signatures through the Java bridge and compares
    /// the first one's char string with the stored value. A mismatch quits the application. Any
    /// exception thrown during these calls also quits.
    /// </summary>
    private void AssertApplicationSignature()
    {
        try
        {
            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");

                var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
                var packageName = activity.Call<string>("getPackageName");

                var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo",
                    packageName,
                    64); //GET_SIGNATURES = 64;

                AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
                // Only signatures[0] takes part in the comparison.
                var sig = signatures[0].Call<string>("toCharsString");

                string correctSignature = "308201e13082014aa003020102020440cf974b300d06092a864886f70d010105050030343115301306035504030c0c4c656966204b76616c76696b311b3019060355040a0c12436f70656e686167656e43726561746f72733020170d3137303632303131333634305a180f32303637303630383131333634305a30343115301306035504030c0c4c656966204b76616c76696b311b3019060355040a0c12436f70656e686167656e43726561746f727330819f300d06092a864886f70d010101050003818d0030818902818100bd1da631b39472942aee37363dcefc5f81f5fadcc9f597295957a0db3b3446a5880832116bba205112807f2d57c63e4e6487dda116b0ae743a3f8f783c44891255263d5b155f2caa0c12c082723929f45a44b4f2140a68c29f26f5503fb346f6cb5fff4f4c595bf8f9e2dd1827874d32006f3f5b15bab9e6092b729380fc86790203010001300d06092a864886f70d010105050003818100002b38af48ea99a974b5a113df653708f6a44e9a0745bcf6f1d8664dbbcae4ead3a35902d749d3c62847acdc39e17ef6161753a2aa189174769cf22e19155f52a7dbc3893e2731f0aa3aded3806c01edd78261e71d2cc0b6089a107a1c22512d034dfcc9e96b7a928dd3e8a5d93509e7257eed655ce5c5c96b6682767dac58ae";
                if (correctSignature != sig)
                {
                    Application.Quit();
                }
            }
        }
        catch (Exception)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Returns true when a stream to the fixed address opens, and false on any exception. The call
    /// blocks until the request succeeds or fails, and both the client and the stream are disposed.
    /// </summary>
    private bool CheckInternetAvailability()
    {
        try
        {
            using (var client = new System.Net.WebClient())
            using (client.OpenRead("http://clients3.google.com/generate_204"))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Scales the object to 1.5 over half a second with bounce easing, and asks iTween to call
    /// TextScaleBack on it when done. A null object is skipped.
    /// </summary>
    private void DoGainedEffect(GameObject aObject)
    {
        if (aObject != null)
        {
            iTween.ScaleTo(aObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.5f, "oncomplete", "TextScaleBack", "easeType", iTween.EaseType.easeOutBounce));
        }
    }

    /// <summary>
    /// Fails only when CURRENT_VERSION is lower than LiveVersion; equal or newer passes. Versions
    /// compare part by part, so 1.2 against 1.10 counts as older (2 &lt; 10). A string that Version
    /// cannot parse throws.
    /// </summary>
    private bool GetIsCorrectVersion()
    {
        return !(new Version(GameData.CURRENT_VERSION) < new Version(GameData.GetInstance().LiveVersion));
    }

    /// <summary>
    /// An outdated client opens only the UpdateNeeded panel and sets nothing else. Otherwise the
    /// displayed arena is the last one in allArenas whose threshold is strictly below the trophy
    /// count, defaulting to the first. Example: thresholds 0, 400, 800 with 400 trophies pick the
    /// first arena. One flow is then chosen in priority order, and trophies, chests and level are
    /// refreshed.
    /// </summary>
    private void Init()
    {
        if (!GetIsCorrectVersion())
        {
            CanvasController.OpenPanel(Panels.Menu.UpdateNeeded);
            return;
        }

        arenaImg.sprite = GameData.GetInstance().allArenas[0].arena.icon;
        stageNameText.text = Localizer.GetString(GameData.GetInstance().allArenas[0].arena.ArenaName, TextType.SwipeFighters);
        foreach (var arena in GameData.GetInstance().allArenas)
        {
            if (arena.arena.unlockedAtTrophie < GameData.GetInstance().playerData.trophies)
            {
                stageNameText.text = Localizer.GetString(arena.arena.ArenaName, TextType.SwipeFighters);
                arenaImg.sprite = arena.arena.icon;
            }
        }

        var playerUsername = PlayerPrefs.GetString("PlayerUsername", string.Empty);

        var noUserName = string.IsNullOrEmpty(playerUsername);
        var tutorialNotDone = GameData.GetInstance().playerData.IsShowingTutorial && tutorialStep < 0;
        var playerUsernameFromDB_Missing = string.IsNullOrEmpty(GameData.GetInstance().playerData.playerName);
        var totalPlayedMatches = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();
        // Name selection comes first: after the first match when no local name is stored, or at
        // any time when the stored player name is empty.
        if ((totalPlayedMatches == 1 && noUserName) || playerUsernameFromDB_Missing)
        {
            ShowNameSelect();
        }
        else if (GameData.GetInstance().GetBoughtHeroes().Count == 0)
        {
            ShowTutorialFlow();
        }
        else if (UI_Game_Hero.tutorialId == Tutorial.TutorialStepEnum.GoToFightTab && GameData.GetInstance().playerData.IsShowingTutorial)
        {
            CanvasController.OpenPanel(Panels.Menu.DailyReward);
        }
        else if (!GameData.GetInstance().playerData.IsShowingTutorial && UI_Menu_DailyReward.DailyRewardReady)
        {
            CanvasController.OpenPanel(Panels.Menu.DailyReward);
        }
        else
        {
            // Reached only when no earlier flow applied; it may open at most one special deal.
            ShowInAppPurchaseAd();

        }

        trophies.text = GameData.GetInstance().playerData.trophies.ToString();
        UpdateChests();

        CheckLevelUp();
    }

    /// <summary>
    /// Gates the Robot deal. It needs at least 4 played matches, fails when the deal gives a hero
    /// the player already owns, and passes at most once per 24 hours, counted in whole hours since
    /// the Unix epoch by server time. A pass stores the current hour count. Example: stored 480000,
    /// now 480023 gives 23 and false; at 480024 it returns true and stores 480024.
    /// </summary>
    bool ItsTimeToShow(DateTime endTime, string heroName, bool dealGivesHero)
    {
        int totalPlayedMatches = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();
        // Too early roll?
        if (totalPlayedMatches < 4)
        {
            return false;
        }

        // Already got this hero?
        if (dealGivesHero && GameData.GetInstance().GetBoughtHeroes().Exists(hero => hero.Id == heroName))
        {
            return false;
        }

        // Has passed 24 hours since last roll?
        TimeSpan span = GameManager.Instance.GetServerTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        int lastHalloween_Time = PlayerPrefs.GetInt("lastTimeSeenHalloween",0);
        int timeSinceShown = ((int)span.TotalHours) - lastHalloween_Time;
        if (timeSinceShown < 24)
        {
            return false;
        }

        PlayerPrefs.SetInt("lastTimeSeenHalloween", ((int)span.TotalHours));
        return true;
    }

    /// <summary>
    /// After 7 seconds, closes the loader through RemoveLoader, which also stops this coroutine
    /// with all others on this component.
    /// </summary>
    IEnumerator LoaderTimeout()
    {
        yield return new WaitForSeconds(7);
        RemoveLoader(false, string.Empty);
    }

    /// <summary>
    /// Rebuilds every chest button on any chest event, whatever the event contains.
    /// </summary>
    void OnChestsUpdated(object sender, ChestEvent chestEvent)
    {
        UpdateChests();
    }

    private void RemoveLoader(bool response, string msg)
    {
        StopAllCoroutines();
        CanvasController.ClosePanel(Panels.Menu.Loader);
    }

    /// <summary>
    /// Returns true just once: the first call where total wins equal exactly 2 and KnowsAboutChests
    /// is not 1. It sets that flag, so later calls return false.
    /// </summary>
    private bool SecondMatchWon()
    {
        if (PlayerPrefs.GetInt("KnowsAboutChests", 0) == 1)
        {
            return false;
        }
        string heroId = GameData.GetInstance().playerData.GetSelectedHero().Id;
        HeroProgression heroProgression = PlayFabHandler.instance.balancing.progression.GetProgression(heroId);
        int totalWonMatches = PlayFabHandler.instance.balancing.progression.GetTotalWonMatches();

        if (totalWonMatches != 2)
        {
            return false;
        }
        PlayerPrefs.SetInt("KnowsAboutChests", 1);
        return true;
    }

    /// <summary>
    /// Offers the starter pack only outside the tutorial. The pack must not be bought, the player
    /// must have played at least one day, the ad must not have been seen, and at least two matches
    /// must have been played this session.
    /// </summary>
    private bool ShowStarterPackAd()
    {
        if (GameData.GetInstance().playerData.IsShowingTutorial)
        {
            return false;
        }
        else if (GameData.GetInstance().HasBoughtIAPPackage(IAPManager.ShopItem.SWIPE_IAP_4_StarterPack.ToString()))
        {
            return false;
        }
        else if (GameData.GetInstance().playerData.DaysPlayed() < 1)
        {
            return false;
        }
        else if (GameData.GetInstance().HaveSeenStarterPackAd)
        {
            return false;
        }
        else if (GameData.GetInstance().MatchesPlayedThisSession < 2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// The Robot deal takes priority; the starter pack is tried only when ItsTimeToShow returns
    /// false, and it is then marked as seen.
    /// </summary>
    private void ShowInAppPurchaseAd()
    {
        if (ItsTimeToShow(new DateTime(2507, 12, 30), "Robot", true))
        {
            OpenSpecialDeal(UI_Menu_IAPAd.AdDeal.Robot, GameAnalyticsManager.SpecialDealAd.Robot);
        }
        else if (ShowStarterPackAd())
        {
            OpenSpecialDeal(UI_Menu_IAPAd.AdDeal.StarterPack, GameAnalyticsManager.SpecialDealAd.StarterPack);
            GameData.GetInstance().HaveSeenStarterPackAd = true;
        }
    }

    /// <summary>
    /// Opens name selection. Once a name is chosen, the callback schedules ShowTutorialFlow if the
    /// tutorial is active or no hero is bought. Invoke finds the method by its name string, so
    /// ShowTutorialFlow must keep that name.
    /// </summary>
    private void ShowNameSelect()
    {
        CanvasController.OpenPanel(Panels.Menu.SelectName);
        UI_Menu_SelectName selectNamePanel = CanvasController.GetPanel<UI_Menu_SelectName>();
        if (selectNamePanel != null)
        {
            selectNamePanel.tutorialCallback = () =>
            {
                if (GameData.GetInstance().playerData.IsShowingTutorial || GameData.GetInstance().GetBoughtHeroes().Count == 0)
                {
                    base.Invoke("ShowTutorialFlow", 0.01f);
                }
            };
        }
    }

    /// <summary>
    /// Opens the starting-hero panel. When that panel finishes hiding, and only if
    /// Tutorial.abTesting is set, the tutorial is switched off and the player gets compensation:
    /// gems equal to the full unlock price of the slot chest with the highest ChestType value, plus
    /// a random common weapon and a random common Other item.
    /// </summary>
    private void ShowTutorialFlow()
    {
        CanvasController.OpenPanel(Panels.Menu.StartingHero);
        UI_Menu_StartingHero startingHeroPanel = CanvasController.GetPanel<UI_Menu_StartingHero>();
        startingHeroPanel.onHideDone += () =>
        {
            if (Tutorial.abTesting)
            {
                GameData.GetInstance().playerData.IsShowingTutorial = false;
                List<ItemTemplate> allItems = GameData.GetInstance().allItems;
                var commonWeaponds = new List<ItemTemplate>();
                var commonHelmets = new List<ItemTemplate>();
                var commonOthers = new List<ItemTemplate>();
                for (int i = 0; i < allItems.Count; i++)
                {
                    if (allItems[i].DropRate == ItemTemplate.ItemDropRate.Common)
                    {
                        if (allItems[i].type == ItemTemplate.ItemType.Weapon)
                        {
                            commonWeaponds.Add(allItems[i]);
                        }
                        if (allItems[i].type == ItemTemplate.ItemType.Helmet)
                        {
                            commonHelmets.Add(allItems[i]);
                        }
                        if (allItems[i].type == ItemTemplate.ItemType.Other)
                        {
                            commonOthers.Add(allItems[i]);
                        }
                    }

                }

                // Compares ChestType by integer value and skips null slots; with no chests it
                // stays None and the unlock seconds stay 0.
                ChestType largestChestType = ChestType.None;
                for (int i = 0; i < ChestManager.Instance.Chests.Length; i++)
                {
                    var chestInSlot = ChestManager.Instance.Chests[i];
                    if (chestInSlot != null)
                    {
                        int chestType = (int)chestInSlot.ChestType;
                        if (chestType > (int)largestChestType)
                        {
                            largestChestType = (ChestType)chestType;
                        }
                    }
                }
                
                float largestChestUnlockSeconds = 0;

                var largestChest = ChestManager.Instance.Chests.FirstOrDefault(c => c != null && c.ChestType == largestChestType);
                if (largestChest != null)
                {
                    largestChestUnlockSeconds=(float)largestChest.UnlockTime.TotalSeconds;
                }



                // Converts the seconds to minutes, subtracts one half and truncates toward zero
                // with the int cast. Example: 3600 s gives 59.5, then 59; 0 s gives -0.5, then 0.
                GameData.GetInstance().playerData.hardCurrency += UI_Menu_ChestOptions.GetFullChestUnlockPrice((int)(largestChestUnlockSeconds / 60 - 0.5f));

                // The int Random.Range excludes its upper bound, so any index can be picked; each
                // list needs at least one item or the index is out of range.
                GameData.GetInstance().playerData.AddItem(commonWeaponds[UnityEngine.Random.Range(0, commonWeaponds.Count)],5);
                GameData.GetInstance().playerData.AddItem(commonOthers[UnityEngine.Random.Range(0, commonOthers.Count)],4);
            }
        };
    }

    /// <summary>
    /// Destroys all chest buttons, then walks every slot. Null slots get no button, a typed slot
    /// with a registered UI object gets a full chest, and any other slot gets an empty button.
    /// Example: slots [A, null, None] give a chest at 0, nothing at 1, and an empty button at 2,
    /// since count 1 &lt;= 2.
    /// </summary>
    private void UpdateChests()
    {
        _currentChestButtons.DestroyAndRemoveEntries();
        var chestContainers = ChestManager.Instance.Chests;
        var chestUIObjects = ChestManager.Instance.UiChestObjects;
        for (var index = 0; index < chestContainers.Length; index++)
        {
            var chestContainer = chestContainers[index];
            if (chestContainer == null)
            {
                continue;
            }

            // Skips a slot that already has a chest button with this Index.
            if (_currentChestButtons.Any(c => c != null && c.isChest && c.Index == index))
            {
                continue;
            }

            if (chestContainer.ChestType != ChestType.None && chestUIObjects.ContainsKey(chestContainer.ChestType))
            {
                AddChest(index);
            }
            else if (_currentChestButtons.Count <= index || _currentChestButtons[index] == null)
            {
                AddEmptyChest(index);
            }
        }
    }

    /// <summary>
    /// Opens the no-connection panel once when Photon is disconnected and the connection is not
    /// marked as fake. The panel's connectionReestablished callback clears the guard so the check
    /// can fire again.
    /// </summary>
    void UpdateNetwork()
    {
        if (!PlayFabHandler.instance.isFakeConnected && PhotonNetwork.connectionState == ConnectionState.Disconnected && !isShowingNoConnection)
        {
            Debug.LogError("Connection has been lost");
            CanvasController.OpenPanel(Panels.Menu.NoConnection);
            UI_Menu_NoConnection NoConnectionPanel = CanvasController.GetPanel<UI_Menu_NoConnection>();
            isShowingNoConnection = true;
            if (NoConnectionPanel != null)
            {
                NoConnectionPanel.connectionReestablished = () =>
                {
                    isShowingNoConnection = false;
                    Debug.LogError("Returned after connection loss");
                };
            }
            return;
        }
    }

    /// <summary>
    /// Setup data for this panel, carrying a single string.
    /// </summary>
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup(string data)
        {
            this.data = data;
        }
    }
}
