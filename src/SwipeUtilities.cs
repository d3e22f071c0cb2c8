/*
 * Static helpers for uniform random enum picks using one shared System.Random, and for chests. The
 * chest helpers copy a chest list into a fixed-size array, find the first free slot among
 * ChestManager's chests, and choose the next rewarded chest type, first from a fixed starting list
 * and then by weighted chance adjusted for bronze streaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = System.Random;
using UnityEngine;
using FenleLio.Audio;
using FenleLio.Singletons;

public static class SwipeUtilities
{
	private static readonly Random Random = new Random();
	private static PlayerData _playerData;

	private static PlayerData PlayerData
	{
		get
		{
			if (_playerData == null)
			{
				_playerData = GameData.GetInstance().playerData;
			}
			return _playerData;
		}
	}

	public static T RandomEnumOfType<T>()
	{
		var v = Enum.GetValues(typeof(T));
		return (T) v.GetValue(Random.Next(v.Length));
	}

	public static T RandomEnumOfType<T>(params T[] excluding)
	{
		// If every value is excluded the list is empty and indexing it throws.
		var values = Enum.GetValues(typeof(T)).Cast<object>().Select(value => (T)value).Where(v => v != null && !excluding.Contains(v)).ToList();
		return values[Random.Next(values.Count)];
	}

	public static class Chests
	{
		public static void FillChestArray(out ChestContainer[] array, List<ChestContainer> chests, int maxLength)
		{
			array = new ChestContainer[maxLength];
			// With more chests than slots, entries of type None are skipped so real chests fill
			// the array first: chests [None, A, B] with maxLength 2 give [A, B]. Otherwise chests
			// are copied by index, and missing or null ones become new containers.
			if (array.Length < chests.Count)
			{
				int currentChestPointer = -1;
				for (int i = 0; i < array.Length; i++)
				{
					currentChestPointer++;
					while (currentChestPointer < chests.Count && chests[currentChestPointer].ChestType == ChestType.None) currentChestPointer++;

					if (chests.Count > currentChestPointer && chests[currentChestPointer] != null) array[i] = chests[currentChestPointer];
					else array[i] = new ChestContainer();
				}
			}
			else
			{
				for (int i = 0; i < array.Length; i++)
				{
					if (chests.Count > i && chests[i] != null) array[i] = chests[i];
					else array[i] = new ChestContainer();
				}
			}
		}

		public static int GetFreeChestSlot()
		{
			var chests = SingletonCreate<ChestManager>.Instance.Chests;
			var result = -1;
			for (int i = 0; i < chests.Length; i++)
			{
				var c = chests[i];
				// A slot is free when it is null or holds type None; -1 means no slot is free.
				if (c != null && c.ChestType != ChestType.None) continue;
				result = i;
				break;
			}
			return result;
		}

		public static ChestType GetNextChestType()
		{
			var currentPosition = PseudoRandom.ChestRewardCount.Sum(pair => pair.Value);
			
			// Return the next initial chest
			if (currentPosition < ChestManager.InitialChests.Count)
			{
				return ChestManager.InitialChests[currentPosition];
			}

			// After a bronze streak longer than two, strictness drops by one minus the bronze
			// chance before weighting; after each pick it rises by one minus the chosen chest's
			// chance, so a chest with chance 0.2 adds 0.8.
			if (GameData.BronzeChestsInARow.value > 2)
			{
				PseudoRandom.DistributionStrictness -= 1d - PseudoRandom.ChestChances[ChestType.Bronze];
			}
			var weightedChestChances = PseudoRandom.GetWeightedChestChances();
			var chest = weightedChestChances.ChooseByChance();
			if (chest != ChestType.Bronze)
				GameData.BronzeChestsInARow.value = 0;
			else
				GameData.BronzeChestsInARow.value++;
			PseudoRandom.DistributionStrictness += 1d - PseudoRandom.ChestChances[chest];

			return chest;
		}
	}
}
