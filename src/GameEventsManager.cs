/*
 * Static event hub: callers subscribe through the nested subscription class, and the static
 * trigger methods raise the matching event with new event args. Game-over handlers sit in two
 * events, so every First handler runs before any Last handler when GameOver fires. Unsubscribing
 * checks membership before removing. The chest event is a private list reached through the
 * subscription methods, while the bool update event is public and subscribed to directly.
 */
using System;
using System.Linq;

public class GameEventsManager
{
    public class EventSubscription
    {
		public static void SubscribeGameOver(PrioritizedEventHandler<GameStateEvent> handle, EventPriority priority = EventPriority.First)
		{
			// Any priority value other than First or Last matches neither case, so the handler is
			// not added.
			switch (priority)
			{
				case EventPriority.First:
					GameOverEvent += handle;
					break;
				case EventPriority.Last:
					LastGameOverEvent += handle;
					break;
			}
		}

		public static void UnSubscribeGameOver(PrioritizedEventHandler<GameStateEvent> handle)
		{
			// Removes from one list only: a handler subscribed under both priorities needs two
			// calls to leave both.
			if (IsEventHandlerRegistered(GameOverEvent, handle))
				GameOverEvent -= handle;
			else if (IsEventHandlerRegistered(LastGameOverEvent, handle))
				LastGameOverEvent -= handle;
		}

        public static void SubscribeChestsUpdated(EventHandler<ChestEvent> handle)
        {
            ChestsUpdatedEvent += handle;
        }

        public static void UnSubscribeChestsUpdated(EventHandler<ChestEvent> handle)
        {
            if (IsEventHandlerRegistered(ChestsUpdatedEvent, handle))
                ChestsUpdatedEvent -= handle;
        }
    }

    public delegate void PrioritizedEventHandler<in T>(object sender, T e) where T : EventArgs;

	static event PrioritizedEventHandler<GameStateEvent> GameOverEvent;
	static event PrioritizedEventHandler<GameStateEvent> LastGameOverEvent;

    static event EventHandler<ChestEvent> ChestsUpdatedEvent;

	public static void GameOver(bool won, object caller = null)
	{
		if (GameOverEvent != null)
			GameOverEvent(caller, new GameStateEvent { State = GameStateEvent.GameState.MatchOver, MatchWon = won});

		if (LastGameOverEvent != null)
			LastGameOverEvent(caller, new GameStateEvent { State = GameStateEvent.GameState.MatchOver, MatchWon = won});
	}

	/// <summary>
	/// Compares each invocation-list entry by delegate equality, which matches on target and
	/// method, so a freshly created delegate for an already subscribed method counts as registered.
	/// </summary>
	static bool IsEventHandlerRegistered(Delegate eventHandler, Delegate prospectiveHandler)
	{
		if (eventHandler != null)
		{
			return eventHandler.GetInvocationList()
							   .Any(existingHandler => existingHandler == prospectiveHandler);
		}

		return false;
	}

    public static event Action<bool> PlayfabUpdatedEvent;

    public static void ChestsUpdated(object caller)
    {
        if (ChestsUpdatedEvent != null)
            ChestsUpdatedEvent(caller, new ChestEvent());
    }

    public static void PlayfabUpdated(bool success)
    {
        if (PlayfabUpdatedEvent != null)
            PlayfabUpdatedEvent(success);
    }
}

public class ChestEvent : EventArgs
{

}

public class GameStateEvent : EventArgs
{
    public enum GameState { MatchOver, MatchStart }
    public GameState State;
    public bool MatchWon;
}
