/*
 * Builds per-chest odds that drop for chest types awarded often relative to their base chance. A
 * persisted strictness sets how steeply they drop and relaxes over the three days after the last
 * chest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Data;
using FenleLio.Singletons;
using UnityEngine;

public class PseudoRandom
{
    // span: 0.0001 - 0.9999
    // larger value (i.e. closer to 1, fewer changes)
    // smaller value (i.e. closer to 0, many changes)
    private static readonly PersistentData<double> _distributionStrictness =
        new PersistentData<double>("DistributionStrictness", 0.9999);

    public static Dictionary<ChestType, double> ChestChances = new Dictionary<ChestType, double>
    {
        {ChestType.Bronze, 0.744},
        {ChestType.Silver, 0.220},
        {ChestType.GoldDaily, 0.024},
        {ChestType.Magic, 0.008},
        {ChestType.SuperMagic, 0.004}
    };

    public static Dictionary<ChestType, int> ChestRewardCount = new Dictionary<ChestType, int>()
    {
        {ChestType.Bronze, 0},
        {ChestType.Silver, 0},
        {ChestType.GoldDaily, 0},
        {ChestType.Magic, 0},
        {ChestType.SuperMagic, 0}
    };

    public static double DistributionStrictness
    {
        get { return _distributionStrictness.value; }
        // The setter clamps to 0.0001–0.9999, so the weight base 1 − strictness stays strictly
        // between 0 and 1.
        set { _distributionStrictness.value = value.Clamp(0.0001, 0.9999); }
    }

    public static List<RandomChance<ChestType>> GetWeightedChestChances()
    {
        LowerRewardStrictness();
        var chances = new List<RandomChance<ChestType>>();

        foreach (var item in ChestChances)
        {
            if (!ChestRewardCount.ContainsKey(item.Key))
            {
                ChestRewardCount.Add(item.Key, 0);
            }
        }


        var averageCount = ChestRewardCount.Average(pair => (pair.Value) * (1 - ChestChances[pair.Key]));


        foreach (var item in ChestChances)
        {
            int count = ChestRewardCount[item.Key];
            // A count of zero is treated as 1. Because the base is below 1, a larger ratio gives a
            // smaller weight, whether it comes from more awards or a rarer base chance. With
            // strictness 0.5, ratio 1 gives 0.5 and ratio 2 gives 0.25.
            double countRatio = (count > 0 ? count : 1) / (averageCount * ChestChances[item.Key]);
            chances.Add(new RandomChance<ChestType>(item.Key, Math.Pow(1 - DistributionStrictness, countRatio)));
        }

        ListExtension.Normalized(chances);

        return chances;
    }

    private static void LowerRewardStrictness()
    {
        DateTime lastChestDate = GameData.TimeOfLastChest.value;

        var now = GameManager.Instance.GetServerTime();

        if (lastChestDate > now)
        {
            return;
        }

        // This is the elapsed fraction of three days, and Mathf.Lerp clamps it to 0..1. After 1.5
        // days, 0.9999 moves to about 0.5; after three days or more it reaches 0, which the setter
        // raises to 0.0001. Each call starts from the already lowered stored value.
        var elapsedFraction = (now - lastChestDate).TotalMinutes / TimeSpan.FromDays(3).TotalMinutes;
        DistributionStrictness = Mathf.Lerp((float) DistributionStrictness, 0, (float) elapsedFraction);
    }
}
