/*
 * Top bar panel whose only action takes the player to the shop, and never during the tutorial.
 */
using FenleLio.Singletons;
using FenleLio.UI;
using TMPro;
using FenleLio.TextLocalization;
using UnityEngine;

public class UI_Menu_TopBar : UI_PanelBase
{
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
	public void GoToShop()
	{
		bool isTutorial = GameData.GetInstance().playerData.IsShowingTutorial;

		if (isTutorial)
			return;

		if (SingletonLoad<CanvasController>.Instance.IsPanelActive<UI_Menu_TopBar>())
		{
			CanvasController.ClosePanel(Panels.Menu.TopBar, null, false, false);
		}

		// The top bar closes first, then all non-UI panels; when that finishes the shop is shown,
		// unless a shop panel is already active.
		CanvasController.CloseAllNonUIPanels(() =>
		{
			if (!SingletonLoad<CanvasController>.Instance.IsPanelActive<UI_Game_Shop>())
			{
				BottomBar.ourInstance.ShowShop();
			}
		});
	}
	#endregion
	#region Internal

	public void Update()
	{
	}
	#endregion
}
