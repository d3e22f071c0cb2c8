/*
 * Picks a random reward item of one rarity by weighting each candidate, and reports the weight a
 * single item would get. Both calculations merge owned items with the full catalogue in a shared
 * static buffer, average stack counts, and boost items below that average, capped per drop-rate
 * entry. Every path empties the buffer before returning, so calls must not overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public static class RewardCalculator 
{

	/// <summary>
	/// Scratch list reused across calls; it must be empty on entry, or leftovers would join the
	/// next candidate set.
	/// </summary>
	static List<ItemTemplate> tempCombined = new List<ItemTemplate>();

    public static Reward CalculateReward(ItemTemplate.ItemDropRate rarity, List<ItemTemplate> ignoreItems, List<ItemTemplate> ownedItems, List<ItemTemplate> allItems, List<DropRateInfo> dropRates, bool includeHeroes, ChestController controller)
    {
		float average =0;

		// Owned items go in first so that, for a catalogue item with the same Id, the owned entry
		// and its stackCount are kept.
		tempCombined.AddRange(ownedItems);
        bool hasWeaponOwned = PlayerData.IfOwnsItemType(ItemTemplate.ItemType.Weapon);
        bool hasHelmOwned = PlayerData.IfOwnsItemType(ItemTemplate.ItemType.Helmet);
        bool hasCharmOwned = PlayerData.IfOwnsItemType(ItemTemplate.ItemType.Other);

        for (int i=0; i < allItems.Count; i++)
        {
            bool itemFound = false;
            for(int k=0; k < tempCombined.Count; k++)
            {
                if (tempCombined[k].Id == allItems[i].Id)
                {
                    itemFound = true;
					break;
                }
            }
            if (itemFound == false)
            {
                tempCombined.Add(allItems[i]);
            }
        }

        for (int i = 0; i < tempCombined.Count; i++)
        {
            // Removing at i and stepping i back stops the shifted next element being skipped; only
            // items of the requested rarity not in ignoreItems remain.
            if (tempCombined[i].DropRate != rarity)
            {
                tempCombined.RemoveAt(i--);
                continue;
            }

            if (ignoreItems.Contains(tempCombined[i]) == true)
            {
                tempCombined.RemoveAt(i--);
                continue;
            }
        }

        for (int i = 0; i < tempCombined.Count; i++)
        {
            // Mean of stack counts, each counted as at least 1; with no candidates it stays 0 and
            // no weight is added.
            average += (float)Mathf.Max(tempCombined[i].stackCount, 1) / (float)tempCombined.Count;
        }

        float RewardMaxRand = 0;
        for (int k=0; k < dropRates.Count; k++)
        {
            if (dropRates[k].dropKind != rarity)
                continue;
            for (int i = 0; i < tempCombined.Count; i++)
            {
				float boostDrop;
                int count = tempCombined[i].stackCount;
                // With average 4.6 and count 1, (4 - 1) / 4.6 = 0.65, halved 0.33, total 0.98. At
                // or above the truncated average both terms are zero or negative, so the clamp
                // below leaves the weight at plain dropRate.
                float toReward = Mathf.Max(((int)average - count) / (average)* 0.5f, 0);
                toReward += ((int)average - count) / (average);
                
                boostDrop = Mathf.Clamp( dropRates[k].boostLowCount * toReward,0, dropRates[k].maxBoost);
				boostDrop *= GetBonusBoost(tempCombined[i], hasWeaponOwned, hasHelmOwned, hasCharmOwned);
                RewardMaxRand += Mathf.Max(dropRates[k].dropRate + boostDrop, 0);
            }
        }

        if (RewardMaxRand < 0)
        {
            tempCombined.Clear();
            return null;
        }

        ItemTemplate reward = null;

        // This pass must compute the same weights in the same order as the first, so the
        // subtraction walks the ranges the total was built from.
        float randomized = Random.Range(0, RewardMaxRand);
        for (int k = 0; k < dropRates.Count; k++)
        {
            if (dropRates[k].dropKind != rarity)
                continue;

            for (int i = 0; i < tempCombined.Count; i++)
            {
                int count = tempCombined[i].stackCount;
                float toReward = Mathf.Max(((int)average - count) / (average)* 0.5f, 0);
                toReward += ((int)average - count) / (average);
				                
                float boostDrop = Mathf.Clamp(dropRates[k].boostLowCount * toReward,0, dropRates[k].maxBoost);
				boostDrop *= GetBonusBoost(tempCombined[i], hasWeaponOwned, hasHelmOwned, hasCharmOwned);
                randomized -= Mathf.Max(dropRates[k].dropRate + boostDrop, 0);
                // Weights 2 and 3 with a draw of 2.5 leave 0.5 after the first item and -2.5 after
                // the second, so the second is chosen.
                if (randomized <= 0)
                {
                    reward = tempCombined[i];
                    break;
                }
            }
        }

        if (reward == null)
        {
            tempCombined.Clear();
			Debug.LogWarning("No Reward could be selected");
            return null;
        }


		Reward rew = new Reward();

		rew.rewardItem = reward;
		// The amount comes from the controller's stack limits for the rarity, not from the chosen
		// item.
		rew.amount = controller.GetStackLimits(rarity).GetRandom();
        tempCombined.Clear();


        return rew;
    }

	/// <summary>
	/// Returns 1.3 when the player owns nothing of the item's type (Weapon, Helmet or Other),
	/// otherwise 1; it scales only the boost.
	/// </summary>
	public static float GetBonusBoost(ItemTemplate item, bool ownsWeapon, bool ownsHelm, bool ownsCharm)
	{

		if (item.type == ItemTemplate.ItemType.Weapon && ownsWeapon == false)
		{
			return 1.3f;
		}
		if (item.type == ItemTemplate.ItemType.Helmet && ownsHelm == false)
		{
			return 1.3f;
		}
		if (item.type == ItemTemplate.ItemType.Other && ownsCharm == false)
		{
			return 1.3f;
		}

		return 1;
	}

    /// <summary>
    /// Returns the summed weight for one item, built as in CalculateReward but without rarity
    /// filtering, ignore list or type bonus, and not divided by any total.
    /// </summary>
    public static float GetPercentage(List<ItemTemplate> ownedItems, List<ItemTemplate> allItems, List<DropRateInfo> dropRates, bool includeHeroes, ItemTemplate item)
    {
		float averageCommon = 0;
		float averageRare = 0;
		float averageMythic = 0;
		float average = 0;

		int commonItemsCount = 0;
		int rareItemsCount = 0;
		int mythicItemsCount = 0;
		tempCombined.AddRange(ownedItems);

        for (int i = 0; i < allItems.Count; i++)
        {
            bool itemFound = false;
            for (int k = 0; k < tempCombined.Count; k++)
            {
                if (tempCombined[k].Id == allItems[i].Id)
                {
                    itemFound = true;
                    break;
                }
            }
            if (itemFound == false)
            {
                tempCombined.Add(allItems[i]);
            }
        }

		for (int i=0; i < tempCombined.Count;i++)
		{
			if (tempCombined[i].DropRate == ItemTemplate.ItemDropRate.Common)
			{
				commonItemsCount++;
				continue;
			}
			if (tempCombined[i].DropRate == ItemTemplate.ItemDropRate.Rare)
			{
				rareItemsCount++;
				continue;
			}
			mythicItemsCount++;
		}
		int totalItemsCount = commonItemsCount + rareItemsCount + mythicItemsCount;
		for (int i = 0; i < tempCombined.Count; i++)
        {
			if (tempCombined[i].DropRate == ItemTemplate.ItemDropRate.Common)
			{
				averageCommon += (float)Mathf.Max(tempCombined[i].stackCount, 1) / (float)commonItemsCount;
			}
			else if (tempCombined[i].DropRate == ItemTemplate.ItemDropRate.Rare)
			{
				averageRare += (float)Mathf.Max(tempCombined[i].stackCount, 1) / (float)rareItemsCount;
			}
			else
			{
				averageMythic += (float)Mathf.Max(tempCombined[i].stackCount, 1) / (float)mythicItemsCount;
			}

			average  += (float)Mathf.Max(tempCombined[i].stackCount, 1) / (float)totalItemsCount;
        }


		float totalChance = 0;
        for (int k = 0; k < dropRates.Count; k++)
        {
			if (item.DropRate != dropRates[k].dropKind)
				continue;

                float boostDrop;
                int count = item.stackCount;
                // The halved term uses the average over all items, while the full term uses the
                // average within the item's own rarity.
                float toReward = Mathf.Max(((int)average - count) / (average) * 0.5f, 0);
				if (item.DropRate == ItemTemplate.ItemDropRate.Common)
				{
					toReward += ((int)averageCommon - count) / (averageCommon);
				}
				else if (item.DropRate == ItemTemplate.ItemDropRate.Rare)
				{
					toReward += ((int)averageRare - count) / (averageRare);
				}
				else
				{
					toReward += ((int)averageMythic - count) / (averageMythic);
				}
                
                boostDrop = Mathf.Clamp(dropRates[k].boostLowCount * toReward,0, dropRates[k].maxBoost);
                totalChance += Mathf.Max(dropRates[k].dropRate + boostDrop, 0);
        }

        tempCombined.Clear();
        return totalChance;
    }
    public static float GetChanceForHero()
    {
        // Hero chance stays 0 until at least one hero is unlocked.
        if(GameData.GetInstance().GetUnlockedHeroes().Count > 0)
            return GameData.GetInstance().chanceToGetHero;
        return 0;
    }

}
