/*
 * Settings panel with audio toggles, client and server version labels, and account actions. The
 * two mute flags live on SoundManager; each toggle flips its flag and slides its PositionLerper to
 * match, the same call used on show, so the switch starts in the stored position. ResetDevice and
 * UnlockAll rewrite the shared player data directly, logging the difference to analytics first.
 * OpenChangeName hands off to the name selection panel.
 */
using System;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using FenleLio.Audio;
using FenleLio.Singletons;
using FenleLio.UI;
using Facebook.Unity;
using FenleLio.TextLocalization;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class UI_Menu_Settings : UI_PanelBase
{
	public PositionLerper musicPosition;
	public PositionLerper soundPosition;
	public TMPro.TextMeshProUGUI ClientVersion;
	public TMPro.TextMeshProUGUI ServerVersion;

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
		// The switches are placed from SoundManager's stored flags each time the panel is shown,
		// so a change made elsewhere appears here.
		musicPosition.Move(SoundManager.MusicMuted, .3f);
		soundPosition.Move(SoundManager.SoundMuted, .3f);

		ClientVersion.text = "Client Version: " + GameData.CURRENT_VERSION;
		ServerVersion.text = "Server Version: " + GameData.GetInstance().LiveVersion;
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

	#region Event Listeners
	public void ClickedClose()
	{
		CanvasController.ReturnToPreviousPanel();
	}

	public void ToggleMusic()
	{
		SoundManager.MusicMuted = !SoundManager.MusicMuted;
		musicPosition.Move(SoundManager.MusicMuted, .3f);

		SoundManager.ForcePlaySingleFire("SlideButton");
	}
	public void ToggleSFX()
	{
		SoundManager.SoundMuted = !SoundManager.SoundMuted;
		soundPosition.Move(SoundManager.SoundMuted, .3f);

		SoundManager.ForcePlaySingleFire("SlideButton");
	}

	string GetText(bool isOn)
	{
		return isOn ? "On".ToBoldString() : "Off".ToBoldString();
	}

	public void RestorePurchases()
	{
		IAPManager.RestorePurchases();
	}

	public void ConnectToFacebook()
	{
	}

	public void Credits()
	{
	}

	[ContextMenu("Start Tutorial")]
	public	void StartTutorialNow()
	{
		GameData.GetInstance().playerData.IsShowingTutorial = true;
	}

	[ContextMenu("Reset Device")]
	public void ResetDevice()
	{
		var playerData = GameData.GetInstance().playerData;

		// Current balances are logged as spent before they are zeroed below, so analytics records
		// the full amount removed.
		GameAnalyticsManager.CoinsSpent(playerData.softCurrency, "ResetDevice");
		GameAnalyticsManager.GemsSpent(playerData.hardCurrency, "ResetDevice");
		GameAnalyticsManager.ExpSpent(playerData.exp, "ResetDevice");

		// Example: with 1200 trophies the difference is 300 and is logged as acquired; with 1800
		// it is -300 and goes to the spent call.
		var trophyDiff = 1500 - playerData.trophies;

		if (trophyDiff > 0)
		{
			GameAnalyticsManager.TrophiesAcquired(trophyDiff, "ResetDevice");
		}
		else
		{
			GameAnalyticsManager.TrophiesSpent(trophyDiff, "ResetDevice");
		}

		GameAnalyticsManager.ExpSpent(playerData.exp, "ResetDevice");

		playerData.trophies = 1500;
		playerData.exp = 0;
		playerData.lastLevel = 1;
		playerData.hardCurrency = 0;
		playerData.softCurrency = 0;
		// The free chest becomes ready one wood-free chest duration after the current server time,
		// with the duration read from PlayFab balancing.
		SingletonCreate<ChestManager>.Instance.FreeChest.ReadyToOpenTime = SingletonCreate<GameManager>.Instance.GetServerTime() +
		                                                 System.TimeSpan.FromSeconds(PlayFabHandler
			                                                 .instance.balancing.GetChestDuration(
				                                                 ChestType.WoodFree));
		playerData.selectedHero = 0;

		playerData.ClearHeroes();
		playerData.ClearEquipment();
		playerData.ClearItems();

		// The chest slots are replaced by four new empty containers rather than emptied in place.
		SingletonCreate<ChestManager>.Instance.Chests = new ChestContainer[4];
		for (var i = 0; i < 4; i++)
		{
			SingletonCreate<ChestManager>.Instance.Chests[i] = new ChestContainer();
		}

		// Deleting this stored key means a later read of it finds no value.
		PlayerPrefs.DeleteKey("HasPromtedForPush");

		// The new user data and the tutorial flag are set before Application.Quit ends the
		// session.
		PlayFabHandler.instance.SetNewUserData();
		StartTutorialNow();
		Application.Quit();
	}

	public void UnlockAll()
	{
		// Example: with 4000 coins the difference is 6000 and is logged as acquired; with 12000 it
		// is -2000 and is logged as spent.
		var coinDiff = 10000 - GameData.GetInstance().playerData.softCurrency;
		var gemDiff =  1000 - GameData.GetInstance().playerData.hardCurrency;

		if (coinDiff > 0)
		{
			GameAnalyticsManager.CoinsAcquired(coinDiff, "UnlockAll");
		}
		else
		{
			GameAnalyticsManager.CoinsSpent(coinDiff, "UnlockAll");
		}
		if (gemDiff>0)
		{
			GameAnalyticsManager.GemsAcquired(gemDiff, "UnlockAll");
		}
		else
		{
			GameAnalyticsManager.GemsSpent(gemDiff, "UnlockAll");
		}
		var trophyDiff = 10000 - GameData.GetInstance().playerData.trophies;
		if (trophyDiff > 0)
		{
			GameAnalyticsManager.TrophiesAcquired(trophyDiff, "UnlockAll");
		}
		else
		{
			GameAnalyticsManager.TrophiesSpent(trophyDiff, "UnlockAll");
		}

		GameData.GetInstance().playerData.hardCurrency = 1000;
		GameData.GetInstance().playerData.softCurrency = 10000;
		GameData.GetInstance().playerData.trophies = 10000;
		// Every hero in the game list is added, then every item with a count of one.
		for (int i = 0; i < GameData.GetInstance().allHeroes.Count; i++)
		{
			GameData.GetInstance().playerData.AddHero(GameData.GetInstance().allHeroes[i]);
		}

		for (int i = 0; i < GameData.GetInstance().allItems.Count; i++)
		{
			GameData.GetInstance().playerData.AddItem(GameData.GetInstance().allItems[i], 1);
		}
	}

	public void OpenCCFaceBook()
	{
		Application.OpenURL("https://www.facebook.com/TelleTor/");

		// hasLikedFB is set on the first call, so the gold daily chest opens only the first time
		// this link is used.
		if (!GameData.GetInstance().playerData.hasLikedFB)
		{
			GameData.GetInstance().playerData.hasLikedFB = true;

			SingletonCreate<ChestManager>.Instance.OpenChest(new ChestContainer
			{
				ChestType = ChestType.GoldDaily
			});
		}
	}

	public void OpenChangeName()
	{
		CanvasController.OpenPanel(Panels.Menu.SelectName, null, true, false);
	}
	#endregion
	#region Internal
	#endregion
}
