/*
 * The game's manager: hands each loaded or entered scene to that scene's SceneManagerBase and keeps
 * the server clock. The clock is the device clock plus the offset measured against the server's
 * time at login; asking with a callback measures it anew and answers with the server's time.
 */
using System;
using FenleLio.Loading;
using FenleLio.Management;

public class GameManager : GameManagerBase<GameManager>
{
	private TimeSpan serverOffset = TimeSpan.Zero;

	public override void OnLoadedLevel(SceneName scene)
	{
		LoadSceneDefault(scene);
	}

	public override void OnEnteredLevel(SceneName scene)
	{
		EnterSceneDefault(scene);
	}

	public void FetchServerTime()
	{
		PlayFabHandler.instance.GetTime(time => serverOffset = time - DateTime.Now, null);
	}

	public DateTime GetServerTime(Action<DateTime> callback = null)
	{
		if (callback != null)
		{
			PlayFabHandler.instance.GetTime(time =>
			{
				serverOffset = time - DateTime.Now;
				callback(time);
			}, time => callback(DateTime.Now + serverOffset));
		}
		return DateTime.Now + serverOffset;
	}
}
