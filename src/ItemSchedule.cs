/*
 * Rotating shop stock kept in player data: a queue of triples, each one weapon, one helmet and one
 * other item, plus the server-time tick when the front triple went on show.
 * LoadScheduledItemsInShop returns the front triple, drops it once it has been shown for more than
 * 15 seconds, and rebuilds the queue through GetScheduleForItemsInShop when it runs empty. The
 * constructor stamps the current server time, so a freshly built schedule starts its first 15
 * seconds at once.
 */
using System;
using System.Collections.Generic;
using FenleLio.Singletons;
using UnityEngine;


[System.Serializable]
public class ItemSchedule
{
	public long tickStarted;

	public List<ItemPair> itemPairs;

	[System.Serializable]
	public class ItemPair
	{
		/// <summary>
		/// Three slots: index 0 holds the weapon, 1 the helmet and 2 the other item, as filled by
		/// GetScheduleForItemsInShop.
		/// </summary>
		public ItemPairData[] data;

		public ItemPair()
		{
			data = new ItemPairData[3];
		}
	}

	[System.Serializable]
	public class ItemPairData
	{
		public string itemId;

		public int itemsPurchased;

		public ItemPairData(string item)
		{
			itemId = item;
			itemsPurchased = 0;
		}
	}

	public ItemSchedule()
	{
		tickStarted = SingletonCreate<GameManager>.Instance.GetServerTime().Ticks;
		itemPairs = new List<ItemPair>();
	}

	public static ItemPair LoadScheduledItemsInShop(int attempts)
	{
		// Past four rebuild attempts, a fresh schedule is built and its first triple returned
		// without being stored, which ends the recursion.
		if (attempts > 4)
		{
			List<ItemPair> pairs = GetScheduleForItemsInShop().itemPairs;
			if (pairs != null && pairs.Count > 0)
			{
				return GetScheduleForItemsInShop().itemPairs[0];
			}
			return null;
		}
		ItemSchedule itemSchedule = GameData.GetInstance().playerData.itemSchedule;
		if (itemSchedule == null)
		{
			return null;
		}
		if (itemSchedule.itemPairs.Count <= 0)
		{
			GameData.GetInstance().playerData.itemSchedule = GetScheduleForItemsInShop();
			return LoadScheduledItemsInShop(attempts = attempts + 1);
		}
		// 0.25 minutes is 15 seconds: a triple stamped 20 seconds ago is removed, and the next one
		// gets its own 15 seconds counted from this call.
		if (SingletonCreate<GameManager>.Instance.GetServerTime().Subtract(new DateTime(itemSchedule.tickStarted)).TotalMinutes > 0.25)
		{
			itemSchedule.tickStarted = SingletonCreate<GameManager>.Instance.GetServerTime().Ticks;
			itemSchedule.itemPairs.RemoveAt(0);
			if (itemSchedule.itemPairs.Count <= 0)
			{
				GameData.GetInstance().playerData.itemSchedule = GetScheduleForItemsInShop();
				return LoadScheduledItemsInShop(attempts = attempts + 1);
			}
			GameData.GetInstance().playerData.itemSchedule = itemSchedule;
		}
		return itemSchedule.itemPairs[0];
	}

	public static ItemSchedule GetScheduleForItemsInShop()
	{
		ItemSchedule itemSchedule = new ItemSchedule();
		List<ItemTemplate> weapons = GetShuffledItemsList(ItemTemplate.ItemType.Weapon);
		List<ItemTemplate> helmets = GetShuffledItemsList(ItemTemplate.ItemType.Helmet);
		List<ItemTemplate> others = GetShuffledItemsList(ItemTemplate.ItemType.Other);
		// The queue length is the smallest of the three pools, e.g. 5 weapons, 3 helmets and 4
		// others give 3 triples, and the leftover items go unused.
		int count = Mathf.Min(weapons.Count, Mathf.Min(helmets.Count, others.Count));
		for (int i = 0; i < count; i++)
		{
			ItemPair itemPair = new ItemPair();
			itemPair.data[0] = new ItemPairData(weapons[i].Id);
			itemPair.data[1] = new ItemPairData(helmets[i].Id);
			itemPair.data[2] = new ItemPairData(others[i].Id);
			itemSchedule.itemPairs.Add(itemPair);
		}
		return itemSchedule;
	}

	private static List<ItemTemplate> GetShuffledItemsList(ItemTemplate.ItemType itemType)
	{
		List<ItemTemplate> items = new List<ItemTemplate>();
		// Only Common, Rare and Legendary items of the type are gathered before the combined list
		// is shuffled.
		List<ItemTemplate> commonItems = GameData.GetInstance().GetItemsOfType(itemType).FindAll((ItemTemplate a) => a.DropRate == ItemTemplate.ItemDropRate.Common);
		List<ItemTemplate> rareItems = GameData.GetInstance().GetItemsOfType(itemType).FindAll((ItemTemplate a) => a.DropRate == ItemTemplate.ItemDropRate.Rare);
		List<ItemTemplate> legendaryItems = GameData.GetInstance().GetItemsOfType(itemType).FindAll((ItemTemplate a) => a.DropRate == ItemTemplate.ItemDropRate.Legendary);
		items.AddRange(commonItems);
		items.AddRange(rareItems);
		items.AddRange(legendaryItems);
		items.Shuffle();
		return items;
	}
}
