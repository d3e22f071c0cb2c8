/*
 * A ScriptableObject asset holding per-hero mission unlock data and gold purchase costs, both
 * looked up by heroId. Each lookup is a linear search that falls back to the first list entry when
 * the id is null, empty or absent. Each list therefore needs at least one entry, or indexing [0]
 * throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GenericBackendInfo : ScriptableObject
{
    [Serializable]
    public class HeroMissionSpecific
    {
        public string heroId;
        public List<int> missionUnlockedAt = new List<int>();
        public List<ChestType> chestType = new List<ChestType>();
    }
    
    [Serializable]
    public class HeroPurchaseCost
    {
        public string heroId;
        public int goldCost = 100;
    }
    
    public List<HeroMissionSpecific> missionUnlocks = new List<HeroMissionSpecific>();
    public List<HeroPurchaseCost> heroPuchaseCost = new List<HeroPurchaseCost>();
    /// <summary>
    /// Returns the first entry whose heroId matches; duplicates after it are never reached.
    /// </summary>
    public HeroMissionSpecific GetMissionForHero(string heroId)
    {
        if (string.IsNullOrEmpty(heroId))
        {
            return missionUnlocks[0];
        }

        foreach (var mission in missionUnlocks)
        {
            if (mission.heroId == heroId)
            {
                return mission;
            }
        }
        return missionUnlocks[0];
    }
    /// <summary>
    /// Example: with entries ("a", 100) and ("b", 250), "b" returns 250, while "c" or null returns
    /// 100 from the first entry.
    /// </summary>
    public int GetPurchaseCost(string heroId)
    {
        if (string.IsNullOrEmpty(heroId))
        {
            return heroPuchaseCost[0].goldCost;
        }

        for (var i = 0; i < heroPuchaseCost.Count; i++)
        {
            if (heroPuchaseCost[i].heroId == heroId)
            {
                return heroPuchaseCost[i].goldCost;
            }
        }
        return heroPuchaseCost[0].goldCost;
    }
}
