/*
 * Serializable pairing of a hero name with equipped item templates.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HeroEquipment
{
        public string heroName;
        public List<ItemTemplate> equipedItems = new List<ItemTemplate>();

}
