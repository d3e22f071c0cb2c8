/*
 * One drop-table entry for a game stage: it rolls whether it drops, picks a total between MinValue
 * and MaxValue, splits that total across TypeVariants rewards of the requested type, and gives
 * each item reward a random item of the matching rarity not already picked in the same roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

[Serializable]
public class RewardValue
{
	[Range(0f, 1f)]
	public double DropChance;

	[Range(1f, 8f)]
	public int GameStage = 1;

	public int TypeVariants = 1;

	public int MinValue;

	public int MaxValue;

	public List<BaseReward> CalculateReward(RewardType type)
	{
		if (DropChance < 1E-05f)
		{
			return new List<BaseReward>(0);
		}
		Random random = new Random();
		double roll = random.NextDouble();
		// NextDouble returns a value in [0, 1), so the entry drops when the roll is at most
		// DropChance, e.g. 0.3 drops on a roll of 0.25 but not on 0.5.
		if (DropChance < roll)
		{
			return new List<BaseReward>(0);
		}
		// These clamps write back to the fields, keeping at least one variant and a MaxValue no
		// lower than MinValue.
		TypeVariants = Mathf.Max(1, TypeVariants);
		MaxValue = Mathf.Max(MinValue, MaxValue);
		List<BaseReward> rewards = new List<BaseReward>();
		// The upper bound of Next is exclusive, hence the +1: Min 5 and Max 10 give 5 to 10
		// inclusive.
		int totalAmount = random.Next(MinValue, MaxValue + 1);
		if (totalAmount == 0)
		{
			return rewards;
		}
		int[] slots = GetSlots(TypeVariants, totalAmount);
		List<ItemTemplate> pickedItems = new List<ItemTemplate>();
		for (int i = 0; i < TypeVariants; i++)
		{
			BaseReward reward = GetRewardType(type);
			// A slot that is zero or missing still grants 1.
			reward.Amount = ((slots.Length <= i || slots[i] == 0) ? 1 : slots[i]);
			if ((type == RewardType.CommonItem || type == RewardType.UncommonItem || type == RewardType.RareItem) && reward is ItemReward itemReward)
			{
				ItemTemplate itemTemplate = (itemReward.Item = RandomItem(type, pickedItems));
				pickedItems.Add(itemTemplate);
			}
			rewards.Add(reward);
		}
		return rewards;
	}

	private static int[] GetSlots(int slots, int max)
	{
		// Cut points are sorted together with 0 and max and turned into gaps, e.g. 3 slots over 10
		// with cuts 3 and 7 give 0, 3, 7, 10 and so amounts 3, 4 and 3.
		return new Random().Values(1, max).Take(slots - 1)
			.Append(new int[] { 0, max })
			.OrderBy((int i) => i)
			.Pairwise((int x, int y) => y - x)
			.ToArray();
	}

	private static BaseReward GetRewardType(RewardType type)
	{
		switch (type)
		{
		case RewardType.Gold:
			return new GoldReward();
		case RewardType.Gem:
			return new GemReward();
		case RewardType.CommonItem:
			return new ItemReward();
		case RewardType.UncommonItem:
			return new ItemReward();
		case RewardType.RareItem:
			return new ItemReward();
		default:
			throw new ArgumentOutOfRangeException("type", type, null);
		}
	}

	private ItemTemplate RandomItem(RewardType type, List<ItemTemplate> excludeList)
	{
		List<ItemTemplate> allItems = GameData.GetInstance().allItems;
		// UncommonItem maps to Rare items, and any type other than Common or Uncommon maps to
		// Legendary.
		ItemTemplate.ItemDropRate itemRarity = ((type == RewardType.CommonItem) ? ItemTemplate.ItemDropRate.Common : ((type == RewardType.UncommonItem) ? ItemTemplate.ItemDropRate.Rare : ItemTemplate.ItemDropRate.Legendary));
		List<ItemTemplate> candidates = allItems.Where((ItemTemplate item) => item.DropRate == itemRarity).Except(excludeList).ToList();
		return candidates.RandomItem();
	}
}
