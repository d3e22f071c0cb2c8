/*
 * Shows one chest slot and offers three ways to unlock it: start its countdown, pay gems to open
 * it at once, or watch a rewarded video to cut the remaining time. SetupPanel stores the chest and
 * slot and clears the per-chest flags. Update then polls the chest state every frame, enabling or
 * disabling the buttons and refreshing the timer and gem price. When the chest becomes ready,
 * Update returns to the previous panel. The video path shows a loader guarded by a ten-second
 * timeout coroutine, and the tutorial advances through the static UI_Game_Main.tutorialStep
 * counter, which this panel shares with other screens.
 */
using FenleLio;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FenleLio.UI;
using System.Linq;
using System;
using System.Collections.Generic;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using System.Collections;

public class UI_Menu_ChestOptions : UI_PanelBase {

    /// <summary>
    /// Carries the chest to show and its slot index; SetupPanel ignores any other setup type.
    /// </summary>
    public class PanelSetup : PanelSetupBase
    {
        public ChestContainer data;
        public int chestSlot;
        public PanelSetup(ChestContainer data, int aChestSlot)
        {
            this.data = data;
            chestSlot = aChestSlot;
        }
    }
    public Button CompleteTimerButton;
    public TMP_Text[] CompleteTimerText;

    public Button HalfTimerButton;
    public TMP_Text HalfTimerText;

    public Button StartTimerButton;
    public TMP_Text StartTimerText;

    public TMP_Text GemText;
    public TextMeshProUGUI timerText;

    public List<GameObjectAndChestType> ChestImages;


    public Tutorial tutorial;

    private bool isLoaderOpen;
    private Coroutine loaderTimeout;

    private ChestContainer _chestInformation;
    private bool _ready;
    private bool _timeSet;
    private bool _shouldOpen;
    private UI_Game_Main gameMain;
    private int _chestSlot;

    /// <summary>
    /// Recomputed on every read, so the price falls as the countdown runs. It is zero once ready.
    /// While counting down, the remaining minutes are truncated, so 25.7 minutes left gives
    /// GetFullChestUnlockPrice(25) = 3. Before the countdown starts it uses the full unlock time
    /// minus one, so a 60-minute chest gives GetFullChestUnlockPrice(59) = 6.
    /// </summary>
    int ChestGemPrice
    {
        get
        {
            return _ready ? 0 : _chestInformation.IsCountingDown ? GetFullChestUnlockPrice(
                        (int)(_chestInformation.ReadyToOpenTime.Subtract(SingletonCreate<GameManager>.Instance.GetServerTime()).TotalMinutes))
                : GetFullChestUnlockPrice((int)_chestInformation.UnlockTime.TotalMinutes - 1);
        }
    }

    /// <summary>
    /// One gem per ten minutes, truncated, plus one: 0 to 9 minutes cost 1 and 10 costs 2. Small
    /// negatives also give 1, since (int)(-0.5) is 0.
    /// </summary>
    public static int GetFullChestUnlockPrice(int minutes)
    {
        return (int)(minutes / 10f) + 1;
    }

    #region Panel functions
    /// <summary>
    /// Runs on every show, so tutorialStep is bumped each time and only a show that lands on step 1
    /// starts the chest tutorial. gameMain is assigned only here, and ClickedStartTimer reads it on
    /// the next tutorial step.
    /// </summary>
    public override void OnShowComplete()
    {
        CanvasController.OpenPanel(Panels.Menu.TopBar);
        UI_Game_Main.tutorialStep++;

        if (GameData.GetInstance().playerData.IsShowingTutorial && UI_Game_Main.tutorialStep == 1)
        {
            tutorial.gameObject.SetActive(true);
            gameMain = CanvasController.GetPanel<UI_Game_Main>();
            BottomBar.ourInstance.mainTutorial.TutorialClosed();

            tutorial.handObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(327, -251);

            tutorial.ShowTutorial("StartChest");
            tutorial.SetDescription(Localizer.GetString(gameMain.tutorialText[UI_Game_Main.tutorialStep], TextType.SwipeFighters));
            tutorial.SetTarget(UI_Game_Main.tutorialStep, StartTimerButton.GetComponent<RectTransform>());

        }

        StartTimerButton.interactable = true;
    }

    public override void OnShowStarted()
    {

    }

    /// <summary>
    /// Closing the loader here stops a pending timeout or ad callback from leaving the loader panel
    /// up after this panel is gone.
    /// </summary>
    public override void OnHideStarted()
    {
        CanvasController.ClosePanel(Panels.Menu.TopBar);
        RemoveLoader();
    }

    public override void OnHideComplete()
    {
        // Together with OnShowComplete, this keeps the start button clickable only while the panel
        // is fully shown.
        StartTimerButton.interactable = false;
    }

    /// <summary>
    /// The flags are reset because the panel instance is reused; a stale _ready or _shouldOpen
    /// would skip updates or open the wrong chest.
    /// </summary>
    public override void SetupPanel(PanelSetupBase panelData)
    {
        var setup = panelData as PanelSetup;
        if (setup == null) { return; }

        _chestInformation = setup.data;
        _ready = false;
        _timeSet = false;
        _shouldOpen = false;

        foreach (var chestImage in ChestImages)
        {
            // Activates only the image whose type matches this chest and hides the rest.
            chestImage.Object.SetActive(chestImage.Type == _chestInformation.ChestType);
        }

        _chestSlot = setup.chestSlot;

    }
    #endregion

    public void ClickedComplete()
    {
        // If the player is short of gems, an alert offers the shop; confirming closes non-UI
        // panels and then opens the shop.
        if (ChestGemPrice > GameData.GetInstance().playerData.hardCurrency)
        {
            UI_Alert_Generic.Open(UI_Alert_Generic.Alert2Button.NotEnoughGemsGoToShopConfirm,
                () => { CanvasController.CloseAllNonUIPanels(() => { BottomBar.ourInstance.ShowShop(); }); }, null);
        }
        else
        {
            GameData.GetInstance().playerData.hardCurrency -= ChestGemPrice;

            if (GameData.GetInstance().playerData.IsShowingTutorial && UI_Game_Main.tutorialStep == 2)
            {
                tutorial.TutorialClosed();
                tutorial.gameObject.SetActive(false);
            }

            // The chest opens in the callback, after the panel has returned to the previous one.
            CanvasController.ReturnToPreviousPanel(() => { SingletonCreate<ChestManager>.Instance.OpenChest(_chestInformation, null); });
            Debug.LogError("ChestSlot: " + _chestSlot);
        }
    }

    private void SetTutorial(int aIndex)
    {

    }

    #region Buttons
    /// <summary>
    /// The countdown is started first, so an ad watched before the timer began still reduces a
    /// running timer. The loader and its timeout are opened before requesting the video, so
    /// RemoveLoader can close them from any of the three ad callbacks.
    /// </summary>
    public void ClickedHalfTimer()
    {
        StartTimer();

        CanvasController.OpenPanel(Panels.Menu.Loader, null, true);
        loaderTimeout = StartCoroutine(RemoveLoaderTimeout());


        AppodealManager.ShowRewardedVideo(CouldNotShowAd, RemoveLoader, RewardedVideoFinished);

    }
    #endregion


    #region Logic
    public void Update()
    {
        // Once the ready branch has run, the panel is already returning, and this stops it from
        // running again.
        if (_ready)
        {
            return;
        }

        // Disables every button and returns to the previous panel. The chest opens on the way only
        // if a successful video set _shouldOpen; otherwise the player just goes back.
        if (_chestInformation.IsReady)
        {
            CompleteTimerButton.interactable = false;
            foreach (var text in CompleteTimerText)
            {
                text.color = CompleteTimerButton.colors.disabledColor;
            }

            StartTimerButton.interactable = false;
            StartTimerText.color = StartTimerButton.colors.disabledColor;

            HalfTimerButton.interactable = false;
            HalfTimerText.color = HalfTimerButton.colors.disabledColor;


            //DO STUFF WHEN DONE WITH TIMER
            _ready = true;

            Action callback = null;
            if (_shouldOpen)
            {
                callback = () => { SingletonCreate<ChestManager>.Instance.OpenChest(_chestInformation, null); };
                Debug.LogError("ChestSlot: " + _chestSlot.ToString());
            }

            
            CanvasController.ReturnToPreviousPanel(callback);
        }
        else if (_chestInformation.IsCountingDown)
        {
            StartTimerButton.interactable = false;
            StartTimerText.color = StartTimerButton.colors.disabledColor;

            timerText.text = (_chestInformation.ReadyToOpenTime - SingletonCreate<GameManager>.Instance.GetServerTime()).GetXhXminText(false, false);
            GemText.text = ChestGemPrice.ToString();
        }
        else if (!_timeSet)
        {
            _timeSet = true;

            StartTimerButton.interactable = true;
            StartTimerText.color = StartTimerButton.colors.normalColor;

            CompleteTimerButton.interactable = true;
            foreach (var text in CompleteTimerText)
            {
                text.color = CompleteTimerButton.colors.normalColor;
            }

            HalfTimerButton.interactable = true;
            HalfTimerText.color = HalfTimerButton.colors.normalColor;

            timerText.text = _chestInformation.UnlockTime.GetXhXminText(false, true);
            GemText.text = ChestGemPrice.ToString();
        }
    }
    #endregion

    private void ClickedClose()
    {
        CanvasController.ReturnToPreviousPanel();
    }

    /// <summary>
    /// Outside the tutorial, starting the timer simply closes the panel. On tutorial step 1 it
    /// instead advances to step 2, points the hand at the complete button and grants gems so the
    /// player can afford the next step.
    /// </summary>
    public void ClickedStartTimer()
    {
        if (!_ready && !_chestInformation.IsCountingDown)
        {
            StartTimer();
            if (GameData.GetInstance().playerData.IsShowingTutorial && UI_Game_Main.tutorialStep == 1)
            {
                UI_Game_Main.tutorialStep++;
                tutorial.TutorialClosed();
                tutorial.handObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(54f, 9f);
                tutorial.ShowTutorial("UnlockChest");
                tutorial.SetDescription(Localizer.GetString(gameMain.tutorialText[UI_Game_Main.tutorialStep], TextType.SwipeFighters));
                tutorial.SetTarget(UI_Game_Main.tutorialStep, CompleteTimerButton.GetComponent<RectTransform>());
                float time = 0f;
                ChestType currentBestTypeInChestManager = ChestType.None;

                // Finds the highest ChestType by its numeric enum value among the non-null slots.
                for (int i = 0; i < SingletonCreate<ChestManager>.Instance.Chests.Length; i++)
                {
                    var c = SingletonCreate<ChestManager>.Instance.Chests[i];
                    if (c != null)
                    {
                        int type = (int)c.ChestType;
                        if (type > (int)currentBestTypeInChestManager)
                        {
                            currentBestTypeInChestManager = (ChestType)type;
                        }
                    }
                }

                var bestChest = SingletonCreate<ChestManager>.Instance.Chests.FirstOrDefault(c => c != null && c.ChestType == currentBestTypeInChestManager);
                if (bestChest != null)
                {
                    time = (float)bestChest.UnlockTime.TotalSeconds;
                }
                // The 0.5 offset shifts the truncation: a 3600-second chest gives 59.5, truncated
                // to 59, costing 6 gems. With no matching chest, time stays 0, giving (int)(-0.5)
                // = 0 and a grant of 1 gem.
                GameData.GetInstance().playerData.hardCurrency += GetFullChestUnlockPrice((int)((time / 60.0f) - 0.5f));
            }
            else
            {
                CanvasController.ReturnToPreviousPanel();
            }
        }
    }

    private void StartTimer()
    {
        // Guards against restarting a countdown that is already running or a chest that is already
        // ready.
        if (!_ready && !_chestInformation.IsCountingDown)
        {
            SingletonCreate<ChestManager>.Instance.StartChestCountdown(_chestInformation);
        }
    }






    #region VideoFinish
    private void CouldNotShowAd()
    {
        RemoveLoader();
        UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.NoVideoes);
    }

    private void RemoveLoader()
    {
        // isLoaderOpen is set inside RemoveLoaderTimeout, which runs up to its first yield during
        // StartCoroutine, so the flag is set before any ad callback can arrive.
        if (!isLoaderOpen)
        {
            return;
        }

        // Stopping the timeout here keeps it from firing later and showing a second alert.
        StopCoroutine(loaderTimeout);
        isLoaderOpen = false;
        CanvasController.ClosePanel(Panels.Menu.Loader);
    }

    IEnumerator RemoveLoaderTimeout()
    {
        isLoaderOpen = true;
        // If no callback has closed the loader after ten seconds, the loader is removed. The
        // no-video alert appears only when AppodealManager.CancelAd reports true.
        yield return new WaitForSeconds(10f);

        RemoveLoader();
        if (AppodealManager.CancelAd())
        {
            CouldNotShowAd();
        }
    }

    void RewardedVideoFinished(bool success)
    {
        RemoveLoader();
        if (success)
        {
            GameAnalyticsManager.IncentivisedEvent(GameAnalyticsManager.IncentivisedAction.UnlockChest);
            // Takes 30 minutes off the ready time and saves it. The chest then opens in Update
            // only once IsReady is true, which may be at once or only after the remaining
            // countdown.
            _chestInformation.ReadyToOpenTime -= TimeSpan.FromMinutes(30.0); //reduce by 30 min
            _chestInformation.AdWatchCount++; // increase ad watch count
            ChestManager.SaveChests();
            _shouldOpen = true;
            // The slot index is cast directly to the analytics ad-location enum.
            GameAnalyticsManager.WatchedAdAtLocation((GameAnalyticsManager.AdLocation)_chestSlot);

        }
        else
        {
            Debug.LogError("RewardedVideoFinished:Failed");
        }
    }
    #endregion
}
