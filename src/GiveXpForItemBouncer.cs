/*
 * Forwards an animation event to the assigned item menu so it awards item upgrade experience;
 * Start and Update are empty.
 */
using UnityEngine;

public class GiveXpForItemBouncer : MonoBehaviour
{
        public UI_Menu_Item itemMenu;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void TriggerGiveXP()
        {
                itemMenu.GiveItemUpgradeXP();
        }
}
