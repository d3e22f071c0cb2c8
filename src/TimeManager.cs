/*
 * Keeps a game clock driven by unscaled frame time multiplied by timeSpeed and capped per frame by
 * spikeCap, so Time.timeScale does not affect it, and runs delayed callbacks on that clock. The
 * lazily created, scene-persistent instance advances at most once per frame, so reading
 * timeSinceLevelStarted can do the advance before the engine's own Update call, which then returns
 * early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	private static TimeManager ourInstance = null;
	public static TimeManager GetInstance()
	{
		if(ourInstance == null)
		{
			GameObject go = new GameObject("TimeManager");
			DontDestroyOnLoad(go);
			ourInstance = go.AddComponent<TimeManager>();
		}
		return ourInstance;
	}

	[Serializable]
	public class Timer
	{
		public float delay;
		public System.Action callback;
		public UnityEngine.Object owner;
	}

	public static float timeSpeed = 1;
	public static float spikeCap = 0.5f;

	private List<Timer> timers = new List<Timer>();
	private static float _timeSinceLevelStarted = 0;
	
	public static float timeSinceLevelStarted
	{
		get
		{
            if(lastFrameUpdate != Time.frameCount)
            {
                GetInstance().Update();
            }
            return _timeSinceLevelStarted;
		}
	}

    public static int lastFrameUpdate = 0;
    private static float _deltaTime = 0.0f;

    public static float deltaTime
    {
        get
        {
            return _deltaTime;
        }
    }

    void Update()
	{
        if(lastFrameUpdate != Time.frameCount)
        {
            lastFrameUpdate = Time.frameCount;
            // Example: 0.02 s at timeSpeed 2 gives 0.04 s; a 1.2 s hitch gives 2.4 s, capped to
            // 0.5 s.
            _deltaTime = Mathf.Min(Time.unscaledDeltaTime*timeSpeed, spikeCap);
            _timeSinceLevelStarted += _deltaTime;
        }
        else return;
        
		for (int i = 0; i < timers.Count; i++)
		{
			timers[i].delay -= _deltaTime;    

			// A destroyed owner compares equal to null, so its timer is dropped without firing; a
			// timer created with a null owner is dropped on its first tick.
			if(timers[i].delay <= 0 || timers[i].owner == null)
			{
				if(timers[i].owner != null) timers[i].callback();
				// Decrementing i keeps the loop from skipping the entry that shifts into the
				// removed slot.
				timers.RemoveAt(i--);
				continue;
			}
		}
	}

	public void CreateTimer(float duration, Action callback, UnityEngine.Object owner)
	{
		Timer timer = new Timer();
		timer.callback = callback;
		timer.owner = owner;
		DateTime tmpTime = FenleLio.Singletons.SingletonCreate<GameManager>.Instance.GetServerTime();

		timer.delay = duration;
		timers.Add(timer);
	}
}
