/*
 * Ad-boost panel: each rewarded video watched raises the player's boost level by one, up to three,
 * and moves the boost expiry to one hour after the current server time. On show, bars mark how
 * many boosts are active and labels show gold and XP bonus percentages from PlayFab balancing.
 * Update counts down to expiry and refreshes the button once per second. WatchAd opens a loader
 * that a 5 second coroutine also watches, and every path out goes through RemoveLoader, which acts
 * once per loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu_WatchAdVideo : UI_PanelBase
{
	public List<Image> watchedBars = new List<Image>();
	public List<TextMeshProUGUI> goldBoostText = new List<TextMeshProUGUI>();
	public List<TextMeshProUGUI> xpBoostText = new List<TextMeshProUGUI>();
	public TextMeshProUGUI timeRemaining;
	public Sprite notWatchedImage;
	public Sprite watchedImage;
	public UI_Button watchAdButton;

	float updateButtonTime = 1;
	bool isLoaderOpen = false;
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

	public override void OnShowStarted()
	{
		int watchedNumber = GameData.GetInstance().playerData.currentAdBoost;

		for (int i = 0; i < watchedBars.Count; i++)
		{
			watchedBars[i].sprite = notWatchedImage;
		}

		// Bars from index 0 up to the boost count are marked watched, so the boost count must not
		// exceed the number of bars.
		for (int i = 0; i < watchedNumber; i++)
		{
			watchedBars[i].sprite = watchedImage;
		}

		for (int i = 0; i < goldBoostText.Count; i++)
		{
			// Example: a multiplier of 1.25 gives 0.25 × 100 + 0.01 = 25.01, shown as +25%; the
			// added 0.01 lifts a value such as 24.9999 to 25 before rounding.
			goldBoostText[i].text = ("+" + ((PlayFabHandler.instance.balancing.GetGoldBoost(i+1) - 1) * 100 + 0.01f).ToString("0") + "%").ToBoldString();
		}
		for (int i = 0; i < xpBoostText.Count; i++)
		{
			xpBoostText[i].text = ("+" + ((PlayFabHandler.instance.balancing.GetXPBoost(i+1) - 1) * 100 + 0.01f).ToString("0") + "%").ToBoldString();
		}

		UpdateWatchAdButton();
	}

	void UpdateWatchAdButton()
	{
		string key = "Menu_WatchAdVideo_Full";

		bool showButton = GameData.GetInstance().playerData.currentAdBoost < 3;

		if (showButton)
		{
			key = "Menu_WatchAdVideo_Watch";
		}

		watchAdButton.textLocalizer.SetText(key, TextType.SwipeFighters);

		watchAdButton.interactable = showButton;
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
	#endregion

	public void Update()
	{
		if (GameData.GetInstance().playerData.currentAdBoostTime < SingletonCreate<GameManager>.Instance.GetServerTime())
		{
			// Once the boost time has passed, the bars are reset; only the first bar is checked,
			// so the sprites are not rewritten every frame.
			if (watchedBars[0].sprite == watchedImage)
			{
				for (int i = 0; i < watchedBars.Count; i++)
				{
					watchedBars[i].sprite = notWatchedImage;
				}
			}

			timeRemaining.text = TimeSpan.Zero.GetXhXminText(false);
		}
		else
		{
			timeRemaining.text = (GameData.GetInstance().playerData.currentAdBoostTime - SingletonCreate<GameManager>.Instance.GetServerTime()).GetXhXminText(false);
		}

		// Frame delta time is subtracted each frame, so the button refreshes about once per
		// second.
		updateButtonTime -= Time.deltaTime;

		if (updateButtonTime <= 0)
		{
			updateButtonTime = 1f;
			UpdateWatchAdButton();
		}
	}

	#region Event Listeners
	public void ClickedClose()
	{
		RemoveLoader();
		CanvasController.ReturnToPreviousPanel();
	}



	public void WatchAd()
	{
		int watchedTimes = GameData.GetInstance().playerData.currentAdBoost;

		if (watchedTimes >= 3)
		{
			return;
		}

		CanvasController.OpenPanel(Panels.Menu.Loader, null, true);
		// The coroutine is started by name so that RemoveLoader can stop it by the same name.
		StartCoroutine("RemoveLoaderTimeout");
		// The first two callbacks only remove the loader; only RewardedVideoFinished can grant a
		// boost.
		AppodealManager.ShowRewardedVideo(RemoveLoader, RemoveLoader, RewardedVideoFinished);
		UpdateWatchAdButton();
	}

	IEnumerator RemoveLoaderTimeout()
	{
		isLoaderOpen = true;
		yield return new WaitForSeconds(5);
		RemoveLoader();
	}

	void RemoveLoader()
	{
		// isLoaderOpen is set by the timeout coroutine and cleared here, so a second call from any
		// path returns early.
		if (!isLoaderOpen)
			return;

		StopCoroutine("RemoveLoaderTimeout");
		isLoaderOpen = false;

		CanvasController.ClosePanel(Panels.Menu.Loader);
		UpdateWatchAdButton();
	}

	public void RewardedVideoFinished(bool success)
	{
		RemoveLoader();
		if (success)
		{
			// Each successful video restarts the one-hour window from the current server time;
			// OnShowStarted then redraws the bars, labels and button.
			GameData.GetInstance().playerData.currentAdBoostTime = SingletonCreate<GameManager>.Instance.GetServerTime().AddHours(1);
			GameData.GetInstance().playerData.currentAdBoost++;
			OnShowStarted();
		}
	}
	#endregion
	#region Internal
	#endregion
}
