/*
 * Reports a hero's base stats by looking up its Id in the server balancing data on every read, and
 * manages the item models worn on the hero. PlaceItems builds the model list from the saved
 * equipment only when the list is empty, attaches each model and leaves them idle. ActivateItems,
 * IdleItems and StartRotating then act on that same list and skip null entries. RemoveAllItems
 * clears and destroys every model and empties the list, so the next PlaceItems rebuilds it. Hair
 * objects are shown again whenever items are placed or removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero : MonoBehaviour
{
        public AnimationManager anim;
        /// <summary>
        /// Key for both the balancing stats lookup and the saved equipment lookup.
        /// </summary>
        public string Id =                      "BlackWidow";

        public string name;
        public string description;
        public Sprite icon;

        public int depthBonus;

        /// <summary>
        /// Attack is the z component of the stats vector for Id. It is looked up anew on each read
        /// and truncated toward zero by the cast.
        /// </summary>
        public int baseAttack
        {
                get
                {
                        return (int)PlayFabHandler.instance.balancing.GetHeroStats(Id).z;
                }
               
        }

        /// <summary>
        /// Defence comes from the y component of the same stats vector.
        /// </summary>
        public int baseDefence
        {
                get
                {
                        return (int)PlayFabHandler.instance.balancing.GetHeroStats(Id).y;
                }
        }

        /// <summary>
        /// Health comes from the x component of the same stats vector.
        /// </summary>
        public int baseHp
        {
                get
                {
                        return (int)PlayFabHandler.instance.balancing.GetHeroStats(Id).x;
                }
        }


        /// <summary>
        /// The getters below return these lists by reference, so callers edit them directly.
        /// </summary>
        public List<string> Signs = new List<string>();
        public List<PointCloudGestureTemplate> SignsObjects = new List<PointCloudGestureTemplate>();
        public List<GameObject> hair = new List<GameObject>();

        public List<string> GetSigns()
        {
                return Signs;
        }

        public List<PointCloudGestureTemplate> GetSignsObject()
        {
                return SignsObjects;
        }

        // Unity Methods
        void Start()
        {
                // Keeps a manager assigned in the inspector and falls back to the one on this
                // object only when none is set.
                if (anim == null)
                {
                        anim = GetComponent<AnimationManager>();
                }
        }

        /// <summary>
        /// Unity runs this in the editor when the component is added or reset, which prefills the
        /// manager from the same object.
        /// </summary>
        void Reset()
        {
                anim = GetComponent<AnimationManager>();
        }

        // Update is called once per frame
        void Update()
        {
     
        }


        // ----------------------
        // EQUIPMENT
        // ----------------------

        public List<ItemTemplate> GetUsedItems()
        {
                // Collects each placed model's template in list order.
                List<ItemTemplate> usedItems = new List<ItemTemplate>();
                for (int i = 0; i < items.Count; i++)
                {
                        usedItems.Add(items[i].template);
                }
                return usedItems;
        }
         
        public void RemoveHair(bool removeIt = true)
        {
                // Passing true deactivates every hair object, and passing false reactivates them.
                for (int i = 0; i < hair.Count; i++)
                {
                        hair[i].SetActive(removeIt == false);
                }
        }

        public void RemoveAllItems()
        {
                RemoveHair(false);

                for (int i = 0; i < items.Count; i ++)
                {
                        if (items[i] != null)
                        {
                                // Each model is cleared before its object is destroyed, and null
                                // entries are skipped.
                                items[i].Clear();
                                Destroy(items[i].gameObject);
                        }
                }

                // Emptying the list lets the next PlaceItems instantiate fresh models.
                items.Clear();
        }

        public List<ItemObject> items = new List<ItemObject>();

        [ContextMenu("Place Items")]
        public void PlaceItems()
        {
                // Models are instantiated only when none exist, so repeated calls re-place the
                // existing models instead of duplicating them.
                if (items.Count == 0)
                {
                        HeroEquipment equipment = GameData.GetInstance().GetEquipment(Id);
                        if (equipment != null)
                        {
                                for (int i = 0; i < equipment.equipedItems.Count; i++)
                                {
                                        // Empty equipment slots are skipped, so the list may be
                                        // shorter than the slot count.
                                        if (equipment.equipedItems[i] != null)
                                        {
                                                items.Add(Instantiate(equipment.equipedItems[i].itemObject).GetComponent<ItemObject>());
                                        }
                                }
                        }
                }
               
                // Hair is shown before any item is placed.
                RemoveHair(false);

                for (int i = 0; i < items.Count; i++)
                {
                        if (items[i] != null)
                        {
                                items[i].PlaceOnHero(this);
                        }
                }

                // Newly placed items always end in the idle state.
                IdleItems();
        }

        [ContextMenu("Activate Items")]
        public void ActivateItems()
        {
                for (int i = 0; i < items.Count; i++)
                {
                        if (items[i] != null)
                        {
                                // The current depthBonus is passed on every switch.
                                items[i].SwitchToActive(true, depthBonus);
                        }
                }
        }

        public void StartRotating()
        {
                for (int i = 0; i < items.Count; i ++)
                {
                        if (items[i] != null)
                        {
                                items[i].StartRotating();
                        }
                }
        }

        [ContextMenu("Idle Items")]
        public void IdleItems()
        {
                for (int i = 0; i < items.Count; i++)
                {
                        if (items[i] != null)
                        {
                                items[i].SwitchToActive(false, depthBonus);
                        }
                }
        }


        public void SetDepthBonus(int amount)
        {
                // Models only see a new value on the next ActivateItems or IdleItems call.
                depthBonus = amount;
        }
}
