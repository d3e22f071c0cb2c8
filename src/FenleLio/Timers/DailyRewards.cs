/*
 * Timers measured against GameManager's server time and stored as tick counts so JsonUtility can
 * serialize them. TimedData keeps an expiry and the full duration measured when that expiry was
 * set. Progress compares the two, giving 0 at the start and 1 at expiry. TimedAmount pays out a
 * fixed total in step with progress and remembers what it has already handed out, so each Update
 * returns only the new part. PersistentAmount repeats its payout over consecutive periods.
 * ToString and FromString round-trip each type as JSON.
 */
using System;
using UnityEngine;
using FenleLio.Singletons;

namespace FenleLio.Timers
{
    [Serializable]
    public class TimedData
    {
        public string name;
        public long durationInTicks;

        /// <summary>
        /// Public so JsonUtility writes it out; JsonUtility does not serialize DateTime, so the
        /// expires property wraps these ticks.
        /// </summary>
        public long _expires;
        public DateTime expires
        {
            get
            {
                return new DateTime(_expires);
            }
            set
            {
                _expires = value.Ticks;
            }
        }
        /// <summary>
        /// These parameterless properties call GetServerTime on every access, so they need
        /// GameManager.Instance to exist.
        /// </summary>
        public TimeSpan timeToExpire
        {
            get
            {
                return TimeToExpire(GameManager.Instance.GetServerTime());
            }
        }
        public float secondsToExpire
        {
            get
            {
                return SecondsToExpire(GameManager.Instance.GetServerTime());
            }
        }
        public bool hasExpired
        {
            get
            {
                return HasExpired(GameManager.Instance.GetServerTime());
            }
        }
        public float progress
        {
            get
            {
                return Progress(GameManager.Instance.GetServerTime());
            }
        }

        public TimedData()
        {
            name = string.Empty;
            expires = GameManager.Instance.GetServerTime();
            durationInTicks = 0;
        }

        public TimedData(string name, DateTime expires)
        {
            this.name = name;
            this.expires = expires;
            // The duration is measured from now to the expiry, so an expiry already in the past
            // gives a negative duration.
            durationInTicks = timeToExpire.Ticks;
        }

        public TimeSpan TimeToExpire(DateTime dt)
        {
            return expires.Subtract(dt);
        }

        public float SecondsToExpire(DateTime dt)
        {
            return (float)expires.Subtract(dt).TotalSeconds;
        }

        public bool HasExpired(DateTime dt)
        {
            // A timer counts as expired at exactly its expiry tick as well as after it.
            return TimeToExpire(dt).Ticks <= 0;
        }

        // 0: Reward Started, 1: Reward Finished
        public float Progress(DateTime dt)
        {
            // With a duration of 100 ticks and 25 remaining, this gives (100 - 25) / 100 = 0.75.
            // Past expiry the value exceeds 1: with -100 remaining it gives 2. A zero duration
            // yields NaN or infinity rather than an exception.
            return (float)(((double)durationInTicks - TimeToExpire(dt).Ticks) / durationInTicks);
        }

        /// <summary>
        /// Returns true if expired.
        /// </summary>
        public virtual bool Update()
        {
            return hasExpired;
        }

        public virtual bool Update(DateTime dt)
        {
            return HasExpired(dt);
        }

        /// <summary>
        /// The duration is re-measured from the current server time, so progress restarts at 0.
        /// </summary>
        public void SetExpire(DateTime newExpire)
        {
            expires = newExpire;
            durationInTicks = timeToExpire.Ticks;
        }

        public override string ToString()
        {
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Returns a new object and does not fill this one; overrides return the derived type.
        /// </summary>
        public virtual TimedData FromString(string str)
        {
            return JsonUtility.FromJson<TimedData>(str);
        }
    }

    [Serializable]
    public class TimedEvent : TimedData
    {
        public string message;

        public TimedEvent() : base()
        {
            message = string.Empty;
        }

        public TimedEvent(string name, DateTime expires, string message) : base(name, expires)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return JsonUtility.ToJson(this);
        }

        public override TimedData FromString(string str)
        {
            return JsonUtility.FromJson<TimedEvent>(str);
        }
    }

    [Serializable]
    public class PersistentAmount<T> : TimedData
    {
        public T amountType;
        public int amountTotal;
        public int amountAlreadyGiven;

        public PersistentAmount() : base()
        {
            amountType = default(T);
            amountTotal = 0;
        }

        public PersistentAmount(string name, DateTime expires, T amountType, int amountTotal) : base(name, expires)
        {
            this.amountType = amountType;
            this.amountTotal = amountTotal;
        }

        public bool Update(out int amountEarned)
        {
            return Update(GameManager.Instance.GetServerTime(), out amountEarned);
        }

        /// <summary>
        /// Reads the progress property, which uses server time, rather than dt, and returns false
        /// on every call. Example with a total of 10: 8 already given, progress 2.3. Two whole
        /// periods give a bonus of 20 and move the expiry forward two durations. The progress
        /// re-read against the new expiry is 0.3, so 3 is deserved, 3 - 8 = -5 is earned, and 15 is
        /// reported, bringing the total given to 2.3 × 10.
        /// </summary>
        public bool Update(DateTime dt, out int amountEarned)
        {
            // The cast truncates, so only whole completed periods count here.
            int progressInt = (int)(progress);
            int progressBonus = 0;

            if (progressInt > 0)
            {
                progressBonus = amountTotal * progressInt;
                expires = expires.AddTicks(durationInTicks * progressInt);
            }

            // The progress is read again after the expiry shift, so this part covers only the
            // current period.
            int deservedAmount = Mathf.RoundToInt(amountTotal * progress);
            amountEarned = deservedAmount - amountAlreadyGiven;

            amountAlreadyGiven += amountEarned;
            amountEarned = amountEarned + progressBonus;

            return false;
        }

        public void UpdateValues(int totalAmount, DateTime newExpire)
        {
            amountTotal = totalAmount;
            amountAlreadyGiven = 0;
            SetExpire(newExpire);
        }

        public override string ToString()
        {
            return JsonUtility.ToJson(this);
        }

        public override TimedData FromString(string str)
        {
            return JsonUtility.FromJson<PersistentAmount<T>>(str);
        }
    }

    [Serializable]
    public class TimedAmount<T> : TimedData
    {
        public T amountType;
        public int amountTotal;
        public int amountAlreadyGiven;
        public string messageOnComplete;

        public TimedAmount() : base()
        {
            amountType = default(T);
            amountTotal = 0;
            amountAlreadyGiven = 0;
            messageOnComplete = string.Empty;
        }

        /// <summary>
        /// amountAlreadyGiven lets a timer restored from saved data continue without paying twice.
        /// </summary>
        public TimedAmount(string name, DateTime expires, T amountType, int amountTotal, string messageOnComplete = "", int amountAlreadyGiven = 0)
            : base(name, expires)
        {
            this.amountType = amountType;
            this.amountTotal = amountTotal;
            this.amountAlreadyGiven = amountAlreadyGiven;
            this.messageOnComplete = messageOnComplete;
        }

        public bool Update(out int amountEarned)
        {
            return Update(GameManager.Instance.GetServerTime(), out amountEarned);
        }

        /// <summary>
        /// Returns true if expired.
        /// </summary>
        public bool Update(DateTime dt, out int amountEarned)
        {
            // Example: a total of 50 and progress 0.42 round to 21; with 15 already given, 6 is
            // earned. The result is clamped to 0..total, and on expiry the full remainder is paid.
            bool hasExpired = HasExpired(dt);

            int deservedAmount = Mathf.RoundToInt(Progress(dt) * amountTotal);
            deservedAmount = Mathf.Clamp(deservedAmount, 0, amountTotal);

            if (hasExpired)
            {
                deservedAmount = amountTotal;
            }

            amountEarned = deservedAmount - amountAlreadyGiven;

            amountAlreadyGiven += amountEarned;

            return hasExpired;
        }

        /// <summary>
        /// Resets amountAlreadyGiven, so payouts for the new expiry start from zero.
        /// </summary>
        public void UpdateValues(int totalAmount, DateTime newExpire)
        {
            amountTotal = totalAmount;
            amountAlreadyGiven = 0;
            SetExpire(newExpire);
        }

        public override string ToString()
        {
            return JsonUtility.ToJson(this);
        }

        public override TimedData FromString(string str)
        {
            return JsonUtility.FromJson<TimedAmount<T>>(str);
        }
    }
}
