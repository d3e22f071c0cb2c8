/*
 * Gameplay scene setup that opens the main in-game panel, starts the ambience named after the
 * arena at the player's suggested level, and sets the static GameActive flag.
 */
using FenleLio.Management;
using FenleLio.Singletons;
using FenleLio.UI;
using UnityEngine;


public class InGameSceneManager : SceneManagerBase
{
	public static bool GameActive;

	public override void InitializeScene()
	{
		CanvasController.ForceOpenPanel(Panels.InGame.Main);
		int suggestedLevel = GameData.GetInstance().playerData.SuggestedLevel;
		FenleLio.Audio.SoundManager.PlayAmbience( GameData.GetInstance().allArenas[suggestedLevel].arena.ArenaName,0.5f);
		GameActive = true;
	}

	public override void EnteredScene()
	{
	}
}
