/*
 * Holds per-level drop chances for each chest size and returns the one for a chest type at the
 * player's highest unlocked arena chest level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///Class set for chests data driven drop rates
/// </summary>
[Serializable]
public class ChestBackendDropInfo
{
    //if data is per level, add list, else just single values.
    public List<float> smallChestDropChance = new List<float>();
    public List<float> mediumChestDropChance = new List<float>();
    public List<float> largeChestDropChance = new List<float>();
    public List<float> magicChestDropChance = new List<float>();
    public List<float> superMagicChestDropChance = new List<float>();

    /// <summary>
    /// The level is used directly as a list index, so every list needs an entry at that index or
    /// the indexer throws ArgumentOutOfRangeException; any type not matched below reads the super
    /// magic list.
    /// </summary>
    public float GetChestDropChance(ChestType type)
    {
        var playerLevel = GameData.GetInstance().GetHighestUnlockedArenaChestLevel();

        if (type == ChestType.WoodFree)
        {
            return smallChestDropChance[playerLevel];
        }
        else if (type == ChestType.Bronze)
        {
            return mediumChestDropChance[playerLevel];
        }
        else if (type == ChestType.Silver)
        {
            return largeChestDropChance[playerLevel];
        }
        else if (type == ChestType.Magic)
        {
            return magicChestDropChance[playerLevel];
        }
        else if (type == ChestType.SuperMagic)
        {
            return superMagicChestDropChance[playerLevel];
        }
        else
        {
            return superMagicChestDropChance[playerLevel];
        }
    }


}
