/*
 * A generic pool that keeps its objects in pool alongside poolUseTime, a parallel list holding the
 * Time.time each was last handed out, index for index. Subclasses define how objects are created,
 * tested, activated and returned; the base versions throw. GetObject prefers a free object. If
 * none is free, it grows the pool up to maxCount. After that it reuses the object handed out
 * longest ago if forceGetObject is set, and otherwise returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenleLio.Management
{
    public class ObjectPoolBase<T> where T : class
    {
        [SerializeField]
        protected bool forceGetObject;
        [SerializeField]
        protected int startCount;
        [SerializeField]
        protected int maxCount;
        [SerializeField]
        protected List<T> pool;
        [SerializeField]
        protected List<float> poolUseTime;

        /// <summary>
        /// With the default init=true, Init calls the virtual CreateNewObject before any subclass
        /// constructor body runs. Passing false lets a subclass set its fields first.
        /// </summary>
        public ObjectPoolBase(int startCount, int maxCount, bool forceGetObject, bool init = true)
        {
            this.forceGetObject = forceGetObject;
            pool = new List<T>();
            poolUseTime = new List<float>();
            this.maxCount = maxCount;
            this.startCount = startCount;
            if (init)
            {
                Init();
            }
        }

        /// <summary>
        /// Creates startCount objects, skipping nulls, and returns each to the pool so that all
        /// start free. pool and poolUseTime grow together to stay index-aligned.
        /// </summary>
        protected void Init()
        {
            for (int i = 0; i < startCount; i++)
            {
                T newObj = CreateNewObject();
                if (newObj != null)
                {
                    pool.Add(newObj);
                    poolUseTime.Add(Time.time);
                    ReturnObject(newObj);
                }
            }
        }

        protected virtual T CreateNewObject()
        {
            throw new NotImplementedException();
        }
        protected virtual bool IsObjectInUse(T obj)
        {
            throw new NotImplementedException();
        }

        protected virtual void GetObjectFromPool(T obj)
        {
            throw new NotImplementedException();
        }

        protected virtual void ReturnObjectToPool(T obj)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The callback runs before GetObjectFromPool, so with ObjectPool it sees the object while
        /// it is still inactive.
        /// </summary>
        public virtual T GetObject(Action<T> initializeBeforeSetActive = null)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                if (!IsObjectInUse(pool[i]))
                {
                    if (initializeBeforeSetActive != null)
                    {
                        initializeBeforeSetActive.Invoke(pool[i]);
                    }
                    GetObjectFromPool(pool[i]);
                    
                    poolUseTime[i] = Time.time;
                    return pool[i];
                }
            }

            // A maxCount of zero or less means no limit. For example, with maxCount 5 and 5
            // objects all in use, this branch is skipped.
            if (maxCount <= 0 || pool.Count < maxCount)
            {
                T newObj = CreateNewObject();
                pool.Add(newObj);
                poolUseTime.Add(Time.time);
                if (initializeBeforeSetActive != null)
                {
                    initializeBeforeSetActive.Invoke(newObj);
                }
                GetObjectFromPool(newObj);
                
                return newObj;
            }

            // Picks the smallest poolUseTime, even though that object may still be held by a
            // caller. Example: at time 4.0 with times 3.0, 1.5 and 2.0, index 1 is reused. Ties
            // with the current time are never older, so if every object was handed out this frame,
            // index 0 is taken.
            if (forceGetObject)
            {
                int oldestIndex = 0;
                float oldestTime = Time.time;

                for (int i = 0; i < poolUseTime.Count; i++)
                {
                    if (poolUseTime[i] < oldestTime)
                    {
                        oldestTime = poolUseTime[i];
                        oldestIndex = i;
                    }
                }

                poolUseTime[oldestIndex] = Time.time;
                if (initializeBeforeSetActive != null)
                {
                    initializeBeforeSetActive.Invoke(pool[oldestIndex]);
                }
                GetObjectFromPool(pool[oldestIndex]);
                return pool[oldestIndex];
            }

            // Reached only when every object is in use, the pool is at maxCount and forceGetObject
            // is false.
            return null;
        }

        /// <summary>
        /// Does not check that obj belongs to this pool and leaves its poolUseTime unchanged.
        /// </summary>
        public virtual void ReturnObject(T obj)
        {
            ReturnObjectToPool(obj);
        }

        /// <summary>
        /// Only drops references and deletes nothing; ObjectPool destroys its GameObjects before
        /// calling this.
        /// </summary>
        public virtual void DeleteAllObjects()
        {
            pool.Clear();
            poolUseTime.Clear();
        }
    }
}
