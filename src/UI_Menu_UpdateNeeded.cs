/*
 * Panel shown when an update is required; its only action opens the app's store listing.
 */
using ExitGames.Client.Photon;
using FenleLio.UI;
using UnityEngine;

public class UI_Menu_UpdateNeeded : UI_PanelBase
{
	TypedLobby lobbyInfo;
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
	public void ClickedUpdate()
	{
		// The store link is built from the running app's bundle identifier, so it always points to
		// the installed app's own listing.
		Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
	}
	#endregion
	#region Internal
	#endregion
}
