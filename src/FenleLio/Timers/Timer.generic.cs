using System;
using System.Collections.Generic;
using FenleLio.Data;
using FenleLio.Singletons;
using UnityEngine;

namespace FenleLio.Timers
{
	/// <summary>
	/// Generic timer.
	/// Server timestamps must be provided for on android, it is neccessary that we use a central server
	/// to control and manage Events.
	/// 
	/// Be carefull with how you pass the parameter to make a generic type constraint! 
	/// It has to exactly match the typing of the class TtimedAmount : TimedAmount<T>
	/// 
	/// </summary>
	[System.Serializable]
	public class Timer<T, TtimedAmount, TpersistentAmount> 
		where T : struct, IComparable, IConvertible, IFormattable 
		where TtimedAmount : TimedAmount<T> 
		where TpersistentAmount : PersistentAmount<T>
	{
		public bool createTestValues;

		[SerializeField]
		protected List<TimedEvent> events;
		[SerializeField]
		protected List<TtimedAmount> timedAmounts;
		[SerializeField]
		protected List<TpersistentAmount> persistentAmounts;

		Action<T, int> OnAmountChanged;
		Action<string> OnEventTrigger;
		Action<string> OnAmountChangeComplete;

		PersistentData<string> timedAmountStr, persistentAmountStr, eventStr;

		public Timer(Action<T, int> OnAmountChanged, Action<string> OnEventTrigger, Action<string> OnAmountChangeComplete)
		{
			this.OnAmountChanged = OnAmountChanged;
			this.OnEventTrigger = OnEventTrigger;
			this.OnAmountChangeComplete = OnAmountChangeComplete;

			Initialize();
			UpdateTimedData();
		}

		protected virtual string saveString
		{
			get
			{
				throw new NotImplementedException("Set a save string for you timer!");
			}
		}

		protected virtual void Initialize()
		{
			if (!typeof(T).IsEnum)
			{
				throw new System.InvalidCastException("Timers: T must be type enum!");
			}

			timedAmountStr = new PersistentData<string>("[" + saveString + "].timedAmounts", string.Empty);
			persistentAmountStr = new PersistentData<string>("[" + saveString + "].persistentAmounts", string.Empty);
			eventStr = new PersistentData<string>("[" + saveString + "].events", string.Empty);

			if (createTestValues)
			{
				CreateTestValues();
			}
			else
			{
				Load();
			}
		}

		protected virtual void CreateTestValues()
		{
			events = new List<TimedEvent>();
			timedAmounts = new List<TtimedAmount>();
			persistentAmounts = new List<TpersistentAmount>();

			Save();
		}

		public virtual void UpdateTimedData()
		{
			CatchupEvents();
			UpdateAmounts(GameManager.Instance.GetServerTime(null));

			Save();
		}

		#region Creation
		/// <summary>
		/// Adds non repeating timed Event
		/// </summary>
		/// <param name="newEvent"></param>
		public void AddEvent(TimedEvent newEvent)
		{
			events.Add(newEvent);
		}

		/// <summary>
		/// Adds timed Amount.
		/// </summary>
		/// <param name="newTimedAmount"></param>
		public void AddTimedAmount(TtimedAmount newTimedAmount)
		{
			timedAmounts.Add(newTimedAmount);
		}

		/// <summary>
		/// Adds persistent Amount that wont expire.
		/// </summary>
		/// <param name="newPersistentAmount"></param>
		public void AddPersistentAmount(TpersistentAmount newPersistentAmount)
		{
			persistentAmounts.Add(newPersistentAmount);
		}

		#endregion
		#region Search
		public TimedEvent GetEvent(string eventName)
		{
			foreach (TimedEvent item in events)
			{
				if (item.name == eventName)
				{
					return item;
				}
			}

			return null;
		}

		public TtimedAmount GetTimedAmount(string amountName)
		{
			foreach (TtimedAmount item in timedAmounts)
			{
				if (item.name == amountName)
				{
					return item;
				}
			}

			return null;
		}

		public TpersistentAmount GetPersistentAmount(string amountName)
		{
			foreach (TpersistentAmount item in persistentAmounts)
			{
				if (item.name == amountName)
				{
					return item;
				}
			}

			return null;
		}

		#endregion
		#region Removal

		public void RemoveEvent(string eventName)
		{
			// We must loop through the backwards list.
			// If we remove an element while looping 
			// we mess up the order and will skip elements
			for (var i = events.Count - 1; i >= 0; i--)
			{
				if (events[i].name == eventName)
				{
					events.RemoveAt(i);
				}
			}
		}

		public void RemoveTimedAmount(string amountName)
		{
			// We must loop through the backwards list.
			// If we remove an element while looping 
			// we mess up the order and will skip elements
			for (var i = timedAmounts.Count - 1; i >= 0; i--)
			{
				if (timedAmounts[i].name == amountName)
				{
					timedAmounts.RemoveAt(i);
				}
			}
		}

		public void RemovePersistentAmount(string amountName)
		{
			// We must loop through the backwards list.
			// If we remove an element while looping 
			// we mess up the order and will skip elements
			for (var i = persistentAmounts.Count - 1; i >= 0; i--)
			{
				if (persistentAmounts[i].name == amountName)
				{
					persistentAmounts.RemoveAt(i);
				}
			}
		}

		public bool HasEvent(string eventName)
		{
			return GetEvent(eventName) != null;
		}

		public bool HasTimedAmount(string amountName)
		{
			return GetTimedAmount(amountName) != null;
		}

		public bool HasPersistentAmount(string amountName)
		{
			return GetPersistentAmount(amountName) != null;
		}
		#endregion
		#region Update
		protected virtual void UpdateAmounts(DateTime dt)
		{
			for (var i = 0; i < timedAmounts.Count; i++)
			{
				int addedAmount;
				bool doRemove = timedAmounts[i].Update(dt, out addedAmount);

				if (addedAmount != 0)
				{
					OnAmountChanged(timedAmounts[i].amountType, addedAmount);
				}

				if (doRemove)
				{
					if (timedAmounts[i].messageOnComplete.Length > 0)
						if (OnAmountChangeComplete != null)
							OnAmountChangeComplete(timedAmounts[i].messageOnComplete);

					timedAmounts.RemoveAt(i);
					i--;
				}
			}

			for (var i = 0; i < persistentAmounts.Count; i++)
			{
				int addedAmount;
				persistentAmounts[i].Update(dt, out addedAmount);

				if (addedAmount != 0)
				{
					OnAmountChanged(persistentAmounts[i].amountType, addedAmount);
				}
			}
		}

		protected virtual void CatchupEvents()
		{
			int nextTimedEventIndex = GetNextExpiredEvent();

			if (nextTimedEventIndex >= 0)
			{
				DateTime expiredDate = events[nextTimedEventIndex].expires;
				UpdateAmounts(expiredDate);

				if (OnEventTrigger != null) OnEventTrigger(events[nextTimedEventIndex].message);

				events.RemoveAt(nextTimedEventIndex);

				// Next recursive call
				CatchupEvents();
			}
		}
	
		/// <summary>
		/// Gets the most recent expired event.
		/// Returns -1 of no event has been found.
		/// The -1 should not satisfy all conditions for removal
		/// and should skip automatically
		/// </summary>
		/// <returns>The next expired event.</returns>
		protected virtual int GetNextExpiredEvent()
		{
			// -1 will not satisfy any condition for Remove()
			int returnIndex = -1;
			
			long highestTimeToExpire = long.MinValue;

			for (var i = 0; i < events.Count; i++)
			{
				if (events[i].hasExpired)
				{
					if (events[i].timeToExpire.Ticks > highestTimeToExpire)
					{
						returnIndex = i;
						highestTimeToExpire = events[i].timeToExpire.Ticks;
					}
				}
			}

			return returnIndex;
		}
		#endregion

		#region Save & Load
		#region Save
		public virtual void Save()
		{
			string timedAmountString = string.Empty;
			string persistentAmountString = string.Empty;
			string eventString = string.Empty;

			for (int i = 0; i < timedAmounts.Count; i++)
			{
				timedAmountString += timedAmounts[i].ToString() + (i < timedAmounts.Count - 1 ? ";" : string.Empty);
			}

			for (int i = 0; i < persistentAmounts.Count; i++)
			{
				persistentAmountString += persistentAmounts[i].ToString() + (i < persistentAmounts.Count - 1 ? ";" : string.Empty);
			}

			for (int i = 0; i < events.Count; i++)
			{
				eventString += events[i].ToString() + (i < events.Count - 1 ? ";" : string.Empty);
			}

			timedAmountStr.value = timedAmountString;
			persistentAmountStr.value = persistentAmountString;
			eventStr.value = eventString;
		}
		#endregion

		#region Load
		public virtual void Load()
		{
			timedAmounts = new List<TtimedAmount>();
			persistentAmounts = new List<TpersistentAmount>();
			events = new List<TimedEvent>();

			string[] timedAmountList = timedAmountStr.value.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] persistentAmountList = persistentAmountStr.value.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			string[] eventList = eventStr.value.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

			LoadAll(timedAmountList, persistentAmountList, eventList);
		}

		private U CreateNewGenericType<U>()
		{
			return (U)Activator.CreateInstance(typeof(U));
		}

		public virtual void LoadAll(string[] timedAmountList, string[] persistentAmountList, string[] eventList)
		{
			TtimedAmount tempTimedAmount = CreateNewGenericType<TtimedAmount>();
			TpersistentAmount tempPersistentAmount = CreateNewGenericType<TpersistentAmount>();
			TimedEvent tempEvent = new TimedEvent();

			foreach (string item in timedAmountList)
			{
				timedAmounts.Add((TtimedAmount)tempTimedAmount.FromString(item));
			}

			foreach (string item in persistentAmountList)
			{
				persistentAmounts.Add((TpersistentAmount)tempPersistentAmount.FromString(item));
			}

			foreach (string item in eventList)
			{
				events.Add((TimedEvent)tempEvent.FromString(item));
			}
		}

		#endregion
		#endregion
	}

	public static class TimerHelper
	{
		/// <summary>
		/// Gets the server time plus the given seconds.
		/// </summary>
		/// <returns>The resulting time.</returns>
		/// <param name="seconds">Seconds.</param>
		public static DateTime GetSeconds(double seconds)
		{
			return GameManager.Instance.GetServerTime(null).AddSeconds(seconds);
		}

		/// <summary>
		/// Gets the server time plus the given minutes.
		/// </summary>
		/// <returns>The resulting time.</returns>
		/// <param name="minutes">Minutes.</param>
		public static DateTime GetMinutes(double minutes)
		{
			return GameManager.Instance.GetServerTime(null).AddMinutes(minutes);
		}

		/// <summary>
		/// Gets the server time plus the given hours.
		/// </summary>
		/// <returns>The resulting time.</returns>
		/// <param name="hours">Hours.</param>
		public static DateTime GetHours(double hours)
		{
			return GameManager.Instance.GetServerTime(null).AddHours(hours);
		}
	}
}
