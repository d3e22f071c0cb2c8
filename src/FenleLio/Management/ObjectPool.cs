/*
 * Pools MonoBehaviour clones of one prefab, treating an object as free when its GameObject is
 * inactive. The constructor passes init=false to the base and calls Init itself only after storing
 * prefab and inactiveParent. The base's Init calls CreateNewObject, which needs both fields.
 */
using UnityEngine;

namespace FenleLio.Management
{
    public class ObjectPool<T> : ObjectPoolBase<T> where T : MonoBehaviour
    {
        [SerializeField]
        private T prefab;
        [SerializeField]
        private Transform inactiveParent;

        public ObjectPool(T prefab, Transform inactiveParent, int startCount, int maxCount = 0, bool forceGetObject = false) : base(startCount, maxCount, forceGetObject, false)
        {
            this.prefab = prefab;
            this.inactiveParent = inactiveParent;
            Init();
        }

        /// <summary>
        /// Returns the clone already parented under inactiveParent and deactivated, so it counts as
        /// free until GetObject activates it.
        /// </summary>
        protected override T CreateNewObject()
        {
            T newObj = GameObject.Instantiate(prefab);
            ReturnObjectToPool(newObj);
            return newObj;
        }

        protected override bool IsObjectInUse(T obj)
        {
            return obj.gameObject.activeSelf;
        }

        protected override void GetObjectFromPool(T obj)
        {
            // Activates without reparenting, so a handed-out object stays under inactiveParent
            // unless the caller moves it.
            obj.gameObject.SetActive(true);
        }

        protected override void ReturnObjectToPool(T obj)
        {
            obj.transform.SetParent(inactiveParent);
            obj.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the GameObjects first, because the base call clears the list holding their only
        /// references here.
        /// </summary>
        public override void DeleteAllObjects()
        {
            foreach (T obj in pool)
            {
                GameObject.Destroy(obj.gameObject);
            }
            
            base.DeleteAllObjects();
        }
    }
}
