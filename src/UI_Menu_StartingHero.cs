/*
 * Starting-hero picker that shows up to three heroes from the first arena's unlock list.
 * HeroClicked fills in the stats, stores the chosen index and outlines the matching tile; the
 * panel preselects a random hero on show. SelectChampion and ConfirmSkipClicked both grant and
 * select a hero, then go through ClickedClose, which logs the choice, fires onHideDone and returns
 * to the previous panel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using FenleLio.TextLocalization;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu_StartingHero : UI_PanelBase
{
	#region DATA
	public List<TextMeshProUGUI> characterNames = new List<TextMeshProUGUI>();
	public List<Image> characterImages = new List<Image>();
	public List<TextMeshProUGUI> stats = new List<TextMeshProUGUI>();
	public List<GameObject> characterOutline = new List<GameObject>();

	public Action onHideDone;
    int selectedChampion;
    #endregion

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
		Arena arena = GameData.GetInstance().allArenas[0].arena;

		// Both bounds apply: an arena with two unlock heroes fills only two tiles, and a fourth
		// hero is never shown.
		for (int tileId = 0; tileId < arena.unlocksHeroes.Count && tileId < 3; tileId++)
		{
			characterNames[tileId].text = Localizer.GetString(arena.unlocksHeroes[tileId].name);
			characterImages[tileId].sprite = arena.unlocksHeroes[tileId].icon;
		}

		// Random.Range with integers excludes the maximum, so the preselected index is 0, 1 or 2.
		HeroClicked(UnityEngine.Random.Range(0, 3));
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
		Arena arena = GameData.GetInstance().allArenas[0].arena;
		GameAnalyticsManager.InitialSelectedHero(arena.unlocksHeroes[selectedChampion].Id);

		onHideDone?.Invoke();

        CanvasController.ReturnToPreviousPanel();
    }

	public void SkipClicked()
	{
	}

	public void ConfirmSkipClicked()
	{
		// The random index covers the whole unlocksHeroes list of this arena entry, not only the
		// three tiles.
		selectedChampion = UnityEngine.Random.Range(0, GameData.GetInstance().allArenas[0].unlocksHeroes.Count);
		GameData.GetInstance().AddBoughtHero(GameData.GetInstance().allArenas[0].unlocksHeroes[selectedChampion]);
		GameData.GetInstance().playerData.SetSelected(GameData.GetInstance().allArenas[0].unlocksHeroes[selectedChampion]);
		ClickedClose();
	}

	public void CancelSkipClicked()
	{
	}

	public void HeroClicked(int id)
	{
		Arena arena = GameData.GetInstance().allArenas[0].arena;
		stats[0].text = arena.unlocksHeroes[id].baseAttack.ToString();
		stats[1].text = arena.unlocksHeroes[id].baseDefence.ToString();
		stats[2].text = arena.unlocksHeroes[id].baseHp.ToString();

		selectedChampion = id;

		for (int outlineIndex = 0; outlineIndex < characterOutline.Count; outlineIndex++)
		{
			// Only the outline whose position equals id is active, so the outlines must be in tile
			// order.
			characterOutline[outlineIndex].SetActive(outlineIndex==id);
		}
	}
	public void SelectChampion()
	{
		Arena arena = GameData.GetInstance().allArenas[0].arena;

		GameData.GetInstance().AddBoughtHero(arena.unlocksHeroes[selectedChampion]);
		GameData.GetInstance().playerData.SetSelected(arena.unlocksHeroes[selectedChampion]);
		

		// ClickedClose runs first, so the tutorial below is set up after the return to the
		// previous panel has started.
		ClickedClose();

		GameAnalyticsManager.TutorialStep(5);
		UI_Game_Main mainPanel = CanvasController.GetPanel<UI_Game_Main>();
		// The tutorial step is reset to 0 before it indexes the tutorial text and target, so the
		// guide starts at its first entry, pointed at the chest rect.
		UI_Game_Main.tutorialStep = 0;

		BottomBar.ourInstance.mainTutorial.ShowTutorial("SelectChest", null, false);
		BottomBar.ourInstance.mainTutorial.SetDescription(Localizer.GetString(mainPanel.tutorialText[UI_Game_Main.tutorialStep]));
		BottomBar.ourInstance.mainTutorial.SetTarget(UI_Game_Main.tutorialStep, mainPanel.chest1TopbarRect);
	}
	#endregion
}
