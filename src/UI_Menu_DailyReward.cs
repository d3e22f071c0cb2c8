/*
 * Runs a daily reward panel where one reward per 22-hour window can be claimed in order, cycling
 * through the rewards array. Awake loads the stored last-claim time and claim index, or creates
 * them from server time. Update counts down each frame and starts a pulse tween once a claim is
 * due. RewardClicked advances the index, saves both values and grants the matching rewardObjects
 * entry after the panel closes. UpdateUI repaints every reward button from claimedRewards and
 * DailyRewardReady, so it follows each state change, and the static instance backs
 * DailyRewardReady and the debug hooks.
 */
using System;
using System.Collections.Generic;
using PlayFab.Json;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu_DailyReward : UI_PanelBase
{
    public TMPro.TextMeshProUGUI timeText;
    public UI_Button[] rewards;

    /// <summary>
    /// Minimum wait between claims; TimeLeft and RewardClicked both measure it from lastClaimed.
    /// </summary>
    private readonly TimeSpan timeBetweenClaims = TimeSpan.FromHours(22);

    private GameObject[] checkmarks;
    private DateTime lastClaimed;
    /// <summary>
    /// Zero-based index of the next reward to claim, kept below rewards.Length by the modulo in
    /// Awake and RewardClicked, so UpdateUI can index with it directly.
    /// </summary>
    private int claimedRewards;

    #region Public stuff
    void Awake()
    {
        // Set first, because DailyRewardReady and SetBackLastClaimed read the static instance.
        instance = this;
        string loadedData = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.DAILY_REWARD);
        // Checkmarks must exist before any UpdateUI call, including the one inside the server-time
        // callback below.
        SetupCheckmarkReferences();
        // Check if the Playerdata is empty, if so, do a "first time" creation.
        if (String.IsNullOrEmpty(loadedData) || loadedData == "{}")
        {
            // Server time arrives through a callback, so the first-time save and UI update run
            // inside it.
            GameManager.Instance.GetServerTime((now) =>
            {
                // Example: with now at 12:00, lastClaimed becomes 14:00 the day before, so
                // TimeLeft is zero and the first reward can be claimed at once.
                lastClaimed = now - timeBetweenClaims;//Set it before your minimum timeBetweenClaims, so its ready to claim! 
                claimedRewards = 0;


                var tempDict = new Dictionary<string, object>()
                {
                    {"LastClaimed", lastClaimed.ToBinary() },
                    {"ClaimedRewards", claimedRewards }
                };

                loadedData = PlayFabSimpleJson.SerializeObject(tempDict);
                // Stored with the same two keys that the else branch and RewardClicked use, with
                // LastClaimed in DateTime.ToBinary form.
                PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.DAILY_REWARD, loadedData, true);

                UpdateUI();
            });
        }
        else
        {

            var tempDict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(loadedData);
            lastClaimed = DateTime.FromBinary(Convert.ToInt64(tempDict["LastClaimed"]));
            claimedRewards = Convert.ToInt32(tempDict["ClaimedRewards"]);

            // Folds a stored count at or past the array length back into range, e.g. 9 with seven
            // rewards becomes 2.
            claimedRewards = claimedRewards % rewards.Length;


            UpdateUI();
        }
	}

    public override void OnHideComplete()
    {
        // Only when the tutorial waits at the fight-tab step: closing moves the tutorial pointer
        // to the play button, hides the guide objects and sets tutorialId to Length, so this
        // branch is not taken again.
        if (UI_Game_Hero.tutorialId == Tutorial.TutorialStepEnum.GoToFightTab && GameData.GetInstance().playerData.IsShowingTutorial)
        {
            var mainMenuPanel = CanvasController.GetPanel<UI_Game_Main>();
            mainMenuPanel.UpdateTutorialStep(mainMenuPanel.playButton.transform as RectTransform);
            var currentnumberOfMatchesPlayedInTotal = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();

            BottomBar.ourInstance.mainTutorial.oldGuyObject.SetActive(false);
            BottomBar.ourInstance.mainTutorial.textBoxObject.SetActive(false);
            UI_Game_Hero.tutorialId = Tutorial.TutorialStepEnum.Length;
        }
    }

    #endregion

    void Update()
    {
        // Read once so the test and the text use the same instant.
        var timeLeft = TimeLeft;

        if (timeLeft.TotalSeconds >= 0)
        {
            // D2 pads each field to two digits: 3 h 5 m 9 s left gives 03:05:09.
            timeText.text = timeLeft.Hours.ToString("D2") + ":";
            timeText.text += timeLeft.Minutes.ToString("D2") + ":";
            timeText.text += timeLeft.Seconds.ToString("D2");
        }
        else
        {//So we can claim!
            timeText.text = "00:00:00";
            // Called every frame while a claim is open; the animationStarted flag lets only the
            // first call attach the tween.
            StartAnimateUnClaimed();
        }
    }

    void SetupCheckmarkReferences()
    {
        checkmarks = new GameObject[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            // This search includes the button's own Image; the first Image named Checkmark wins,
            // and a button without one leaves a null entry.
            var images = rewards[i].gameObject.GetComponentsInChildren<Image>();
            for (int j = 0; j < images.Length; j++)
            {
                if (images[j].gameObject.name == "Checkmark")
                {
                    checkmarks[i] = images[j].gameObject;
                    break;
                }
            }
        }
    }

    void UpdateUI()
    {
        // Claimed rewards get the checkmark, claimedColor, claimed text and no material. After a
        // full cycle claimedRewards wraps to 0, so this loop draws nothing and every reward looks
        // unclaimed again.
        for (int i = 0; i < claimedRewards; i++)
        {
            checkmarks[i].SetActive(true);
            rewards[i].interactable = true;
            rewards[i].GetComponent<Image>().color = claimedColor;
            rewards[i].transform.FindChild("rewardImage").GetComponent<Image>().color = claimedColor;
           
            if (rewards[i].transform.FindChild("rewardImage2") != null) {
                    // Keeps claimedColor's hue but forces full opacity for this optional image.
                    rewards[i].transform.FindChild("rewardImage2").GetComponent<Image>().color = new Color(claimedColor.r,claimedColor.g,claimedColor.b,1);
            }
            rewards[i].transform.FindChild("description").GetComponent<TMPro.TextMeshProUGUI>().color = claimedColor;
            if (rewards[i].transform.FindChild("amount") != null)
            {
                rewards[i].transform.FindChild("amount").GetComponent<TMPro.TextMeshProUGUI>().color = claimedColor;
            }
            rewards[i].transform.FindChild("description").GetComponent<TextLocalizer>().SetText("Menu_DailyReward_Claimed", TextType.SwipeFighters);
            rewards[i].GetComponent<Image>().material = null;
        }

        // The current reward is clickable only once the wait is over, labelled Claim or Next, and
        // dimmed with disableMaterial until then.
        checkmarks[claimedRewards].SetActive(false);

        var dailyRewardReady = DailyRewardReady;

        rewards[claimedRewards].interactable = dailyRewardReady;
        rewards[claimedRewards].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

        if (rewards[claimedRewards].transform.FindChild("rewardImage2") != null)
        {
            rewards[claimedRewards].transform.FindChild("rewardImage2").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        rewards[claimedRewards].transform.FindChild("rewardImage").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        rewards[claimedRewards].transform.FindChild("description").GetComponent<TMPro.TextMeshProUGUI>().color = new Color(1, 1, 1, 1);
        if (rewards[claimedRewards].transform.FindChild("amount") != null)
        {
            rewards[claimedRewards].transform.FindChild("amount").GetComponent<TMPro.TextMeshProUGUI>().color = new Color(1, 1, 1, 1);
        }

        rewards[claimedRewards].transform.FindChild("description").GetComponent<TextLocalizer>().SetText(dailyRewardReady ? "Menu_DailyReward_Claim" : "Menu_DailyReward_Next", TextType.SwipeFighters);
        rewards[claimedRewards].GetComponent<Image>().material = dailyRewardReady ? null : disableMaterial;

		// The exit button is hidden while a claim is open.
		exitButton.SetActive(!dailyRewardReady);

        // Later rewards are greyed, disabled and labelled by day, e.g. index 4 uses
        // Menu_DailyReward_Day5.
        for (int i = claimedRewards + 1; i < rewards.Length; i++)
        {
            checkmarks[i].SetActive(false);
            rewards[i].interactable = false;
            rewards[i].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            rewards[i].transform.FindChild("rewardImage").GetComponent<Image>().color = new Color(0.8f,0.8f,0.8f,1.0f);
            if (rewards[i].transform.FindChild("rewardImage2") != null)
            {
                rewards[i].transform.FindChild("rewardImage2").GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
            }
            rewards[i].transform.FindChild("description").GetComponent<TMPro.TextMeshProUGUI>().color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
            if (rewards[i].transform.FindChild("amount") != null)
            {
                rewards[i].transform.FindChild("amount").GetComponent<TMPro.TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 1.0f);
            }
            rewards[i].transform.FindChild("description").GetComponent<TextLocalizer>().SetText("Menu_DailyReward_Day" + (i+1), TextType.SwipeFighters);
            rewards[i].GetComponent<Image>().material = disableMaterial;
        }
    }

    /// <summary>
    /// Guards StartAnimateUnClaimed against repeated calls from Update; RewardClicked clears it so
    /// the next open window animates again.
    /// </summary>
    bool animationStarted;

    private void StartAnimateUnClaimed()
    {
        if (animationStarted)
        {
            return;
        }

        animationStarted = true;

        var scaleTime = 0.4f;
        var delay = 1.5f;

        // Grows the current reward to 1.2 after 1.5 s. iTween then sends TextScaleBack to that
        // object, handled by the TweenFunctions added below, whose shrink ends by calling this
        // action again. The DailyRewardReady check stops the loop once the reward is claimed.
        Action TextScaleAgain = () =>
        {
            if (DailyRewardReady)
            {
                iTween.ScaleTo(rewards[claimedRewards].gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "time", scaleTime, "delay", delay, "oncomplete", "TextScaleBack", "easeType", iTween.EaseType.easeOutQuad));
            }
        };


        // scaleAgain is set before the first grow ends, because TweenFunctions calls it on
        // completion; delay keeps its default, so the shrink starts at once.
        var script = rewards[claimedRewards].gameObject.AddComponent<TweenFunctions>();
        script.scaleTime = scaleTime;
        script.scaleAgain = TextScaleAgain;
        script.easeType = iTween.EaseType.easeInQuad;
        // Repaints so the current reward shows as claimable before the first pulse.
        UpdateUI();
        TextScaleAgain();
    }

    /// <summary>
    /// Panel that last ran Awake; read by DailyRewardReady and SetBackLastClaimed.
    /// </summary>
    static UI_Menu_DailyReward instance;

    /// <summary>
    /// This method allows external classes to simulate the previous day. For debug purposes.
    /// </summary>
    public static void SetBackLastClaimed()
    {
        instance.SetBackLastClaimedInternal();
    }

    /// <summary>
    /// Opens the claim window now by changing lastClaimed in memory only; nothing is saved or
    /// repainted here, and Update notices on later frames.
    /// </summary>
    [ContextMenu("Set Last Claimed To Yesterday")]
    void SetBackLastClaimedInternal()
    {
        //Same as awake
        lastClaimed = GameManager.Instance.GetServerTime(null) - timeBetweenClaims;
    }

    /// <summary>
    /// Leaves five seconds to wait, so the countdown can be watched reaching zero; like the method
    /// above it only changes lastClaimed in memory.
    /// </summary>
    [ContextMenu("Set Last Claimed To Almost Yesterday")]
    void SetBackLastClaimedInternal2()
    {
        lastClaimed = GameManager.Instance.GetServerTime(null) - (timeBetweenClaims - TimeSpan.FromSeconds(5));
    }


    /// <summary>
    /// Repaints on every show because readiness depends on the current server time.
    /// </summary>
    public override void OnShowStarted()
    {
        UpdateUI();
    }

    public void ButtonClose()
    {
        CanvasController.ReturnToPreviousPanel();
    }

    public GameObject exitButton;

    TimeSpan TimeLeft
    {
        get
        {
            
            // Negative once the wait is over. Example: lastClaimed 08:00 and now 20:00 give 06:00
            // the next day minus 20:00, so 10 hours left.
            return (lastClaimed + timeBetweenClaims) - GameManager.Instance.GetServerTime(null);
        }
    }

    public static bool DailyRewardReady
    {
        get
        {
            // False while no panel instance exists, using Unity's object truth test.
            return instance ? instance.TimeLeft.TotalSeconds <= 0 : false;
        }
    }

    public UnityEngine.Color claimedColor;
    public UnityEngine.Material disableMaterial;

    /// <summary>
    /// Parallel to rewards by index; GiveReward runs the entry at the claimed index.
    /// </summary>
    public RewardObject[] rewardObjects;

    void RewardClicked(int rewardIndex)
    {
        // Only the current reward can be claimed; any other index only logs the remaining time.
        if (claimedRewards != rewardIndex)
        {
            Debug.LogError("Next reward ready in " + (lastClaimed + timeBetweenClaims - GameManager.Instance.GetServerTime(null)));
            return;
        }

        // Checks the wait again in server time, independent of the button's interactable state.
        if ((GameManager.Instance.GetServerTime(null) - lastClaimed) < timeBetweenClaims)//We cant claim yet!
        {
            return;
        }

        lastClaimed = GameManager.Instance.GetServerTime(null);
        // Advance and wrap: with seven rewards, claiming index 6 sets the count to 0 and the cycle
        // restarts.
        claimedRewards++;
        claimedRewards = claimedRewards % rewards.Length;
        // Lets the pulse start again when the next reward becomes ready.
        animationStarted = false;

        // The reward is granted in the close callback with rewardIndex, the index claimed before
        // the increment.
        CanvasController.ReturnToPreviousPanel(() =>
        {
            GiveReward(rewardIndex);
        });

        var tempDict = new Dictionary<string, object>()
        {
            {"LastClaimed", lastClaimed.ToBinary() },
            {"ClaimedRewards", claimedRewards }
        };



        // Persists the new state in the same format Awake reads.
        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.DAILY_REWARD, PlayFabSimpleJson.SerializeObject(tempDict), true);

        UpdateUI();
    }

    void GiveReward(int rewardIndex)
    {
        rewardObjects[rewardIndex].DoReward();
    }

    /// <summary>
    /// Button hooks mapping Reward1 to Reward7 onto zero-based indices 0 to 6.
    /// </summary>
    public void Reward1Clicked()
    {
        RewardClicked(0);
    }

    public void Reward2Clicked()
    {
        RewardClicked(1);
    }

    public void Reward3Clicked()
    {
        RewardClicked(2);
    }

    public void Reward4Clicked()
    {
        RewardClicked(3);
    }

    public void Reward5Clicked()
    {
        RewardClicked(4);
    }

	public void Reward6Clicked()
	{
		RewardClicked(5);
	}

	public void Reward7Clicked()
	{
		RewardClicked(6);
	}
}
