/*
 * Menu scene setup: initialization force-opens the main menu panel; entering does nothing.
 */
using UnityEngine;
using FenleLio.Management;
using FenleLio.Singletons;
using FenleLio.UI;

public class MenuSceneManager : SceneManagerBase
{
	public override void InitializeScene()
	{
		CanvasController.ForceOpenPanel(Panels.Menu.Main);
	}

	public override void EnteredScene()
	{
		
	}
}
