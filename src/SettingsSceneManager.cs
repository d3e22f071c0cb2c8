/*
 * On initialization closes the game hero and main panels, then force-opens the shop panel;
 * entering the scene does nothing.
 */
using FenleLio.Management;
using FenleLio.Singletons;
using UnityEngine;
using FenleLio.UI;

public class SettingsSceneManager : SceneManagerBase
{
	public override void InitializeScene()
	{
		CanvasController.ClosePanel(Panels.Game.Hero, null, false, false);
		CanvasController.ClosePanel(Panels.Game.Main, null, false, false);

		CanvasController.ForceOpenPanel(Panels.Game.Shop);
	}

	public override void EnteredScene()
	{
		
	}
}
