/*
 * The game's data asset (Resources/GameData): the hero prefabs, item templates, arenas and the
 * constants the game reads, plus the player's data and what the current session remembers.
 */
using System;
using System.Collections.Generic;
using FenleLio.Data;
using UnityEngine;

public class GameData : ScriptableObject
{
	public const string CURRENT_VERSION = "1.2";
	public const string PHOTON_VERSION = "1.2";
	public const int TutorialGoldReward = 500;
	public const int TutorialGemReward = 50;

	public static readonly PersistentData<DateTime> MainWindowOpenedAt = new PersistentData<DateTime>("MainWindowOpenedAt", DateTime.MinValue);
	public static readonly PersistentData<DateTime> TimeOfLastChest = new PersistentData<DateTime>("TimeOfLastChest", DateTime.MinValue);
	public static readonly PersistentData<int> BronzeChestsInARow = new PersistentData<int>("BronzeChestsInARow", 0);

	public List<Hero> allHeroes = new List<Hero>();
	public List<ItemTemplate> allItems = new List<ItemTemplate>();
	public List<Arena> allArenas = new List<Arena>();
	/// <summary>
	/// Chance of a hero in a chest while some arena hero is still to be had.
	/// </summary>
	public float chanceToGetHero;
	/// <summary>
	/// XP for upgrading an item, per rarity, times the level reached.
	/// </summary>
	public List<int> itemUpgradeXp = new List<int>();

	[NonSerialized] public string LiveVersion = CURRENT_VERSION;
	[NonSerialized] public bool Singleplayer;
	[NonSerialized] public bool easyAIDueToFirstMatches;
	[NonSerialized] public bool HaveSeenStarterPackAd;
	[NonSerialized] public int MatchesPlayedThisSession;
	[NonSerialized] public int GainedCoins;
	[NonSerialized] public int GainedGems;
	[NonSerialized] public DateTime startMatchTime;
	[NonSerialized] public string[] otherPlayerDataString;

	private PlayerData _playerData;
	public PlayerData playerData
	{
		get { return _playerData ?? (_playerData = new PlayerData()); }
	}

	private static GameData ourInstance;

	public static GameData GetInstance()
	{
		if (ourInstance == null)
		{
			ourInstance = Resources.Load<GameData>("GameData");
		}
		return ourInstance;
	}

	public bool TutorialCompleted
	{
		get { return PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.LAST_TUTORIAL) == "Completed"; }
	}

	public void DelayedAction(Action action, float delay)
	{
		TimeManager.GetInstance().CreateTimer(delay, action, this);
	}

	#region Heroes
	public Hero GetHero(string heroId)
	{
		return allHeroes.Find(h => h.Id == heroId);
	}

	public int GetHeroCount()
	{
		return allHeroes.Count;
	}

	public List<Hero> GetBoughtHeroes()
	{
		return playerData.boughtHeroes;
	}

	public bool IsHeroBought(Hero hero)
	{
		return playerData.boughtHeroes.Exists(h => h != null && h.Id == hero.Id);
	}

	public void AddBoughtHero(Hero hero)
	{
		playerData.AddHero(hero);
	}

	public bool IsSpecialHero(Hero hero)
	{
		return PlayFabHandler.instance.balancing.specialHeroes.Contains(hero.Id);
	}

	/// <summary>
	/// A hero can be bought for gold once an arena that offers it is unlocked; special heroes only
	/// come with purchases.
	/// </summary>
	public bool CanBuyHero(Hero hero)
	{
		return !IsSpecialHero(hero) && allArenas.Exists(a => a.unlockedAtTrophie <= playerData.trophies && a.unlocksHeroes.Exists(h => h.Id == hero.Id));
	}

	public bool CanPurchaseHero()
	{
		return allHeroes.Exists(h => !IsHeroBought(h) && CanBuyHero(h) &&
			playerData.softCurrency >= PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost(h.Id));
	}

	/// <summary>
	/// Heroes of unlocked arenas the player does not own yet.
	/// </summary>
	public List<Hero> GetUnlockedHeroes()
	{
		return allHeroes.FindAll(h => !IsHeroBought(h) && CanBuyHero(h));
	}

	/// <summary>
	/// True when an owned hero has won enough battles for its next mission chest.
	/// </summary>
	public bool CanClaimAnyHerosChest()
	{
		BackendBalancing balancing = PlayFabHandler.instance.balancing;
		return GetBoughtHeroes().Exists(hero =>
		{
			HeroProgression progression = balancing.progression.GetProgression(hero.Id);
			List<int> unlockedAt = balancing.genericInfo.GetMissionForHero(hero.Id).missionUnlockedAt;
			if (progression.highestClaimed >= 3 || progression.highestClaimed >= unlockedAt.Count)
			{
				return false;
			}
			int needed = 0;
			for (int i = 0; i <= progression.highestClaimed; i++)
			{
				needed += unlockedAt[i];
			}
			return progression.wonBattles >= needed;
		});
	}

	public HeroEquipment GetEquipment(Hero hero)
	{
		return GetEquipment(hero.Id);
	}

	/// <summary>
	/// The hero's saved equipment, or an empty one that is not saved until SetEquipment.
	/// </summary>
	public HeroEquipment GetEquipment(string heroId)
	{
		return playerData.equipedItems.Find(e => e.heroName == heroId) ?? new HeroEquipment { heroName = heroId };
	}

	public void SetEquipment(HeroEquipment equipment)
	{
		int index = playerData.equipedItems.FindIndex(e => e.heroName == equipment.heroName);
		if (index < 0)
		{
			playerData.AddEquipment(equipment);
			return;
		}
		playerData.equipedItems[index] = equipment;
		playerData.SaveEquipment();
	}

	/// <summary>
	/// What is sent to the opponent: name, hero id, trophies, level, then id and level of each
	/// equipped item.
	/// </summary>
	public List<string> GetCharacterInfo()
	{
		Hero hero = playerData.GetSelectedHero();
		List<string> info = new List<string> { playerData.playerName, hero.Id, playerData.trophies.ToString(), playerData.level.ToString() };
		foreach (ItemTemplate item in GetEquipment(hero).equipedItems)
		{
			info.Add(item.Id);
			info.Add(item.level.ToString());
		}
		return info;
	}
	#endregion

	#region Items
	public ItemTemplate GetItem(string itemId)
	{
		return allItems.Find(i => i.Id == itemId);
	}

	public List<ItemTemplate> GetItemsOfType(ItemTemplate.ItemType type)
	{
		return allItems.FindAll(i => i.type == type);
	}

	public ItemTemplate GetRandomItemTemplate(ItemTemplate.ItemDropRate dropRate, ItemTemplate.ItemType type)
	{
		return RandomOf(allItems.FindAll(i => i.DropRate == dropRate && i.type == type));
	}

	public ItemTemplate GetRandomItemTemplateAnyType(ItemTemplate.ItemDropRate dropRate)
	{
		return RandomOf(allItems.FindAll(i => i.DropRate == dropRate));
	}

	private static ItemTemplate RandomOf(List<ItemTemplate> items)
	{
		return items.Count == 0 ? null : items[UnityEngine.Random.Range(0, items.Count)];
	}

	public int GetLevelUpXp(int level, ItemTemplate.ItemDropRate dropRate)
	{
		return itemUpgradeXp[(int)dropRate] * (Mathf.Max(level, 0) + 1);
	}

	public Sprite GetFrame(ItemTemplate item)
	{
		return Resources.Load<Sprite>("ItemFrames/" + item.DropRate);
	}

	/// <summary>
	/// Owned items with the cards for their next level and the gold to pay for it.
	/// </summary>
	public int GetUpgradableItemsCount()
	{
		return playerData.ownedItems.FindAll(i => i.CanBeUpgraded() && playerData.softCurrency >= i.GetUpgradeCost()).Count;
	}
	#endregion

	#region Arenas
	/// <summary>
	/// Index of the last arena the player's trophies unlock.
	/// </summary>
	public int GetHighestUnlockedArenaLevel()
	{
		int level = 0;
		for (int i = 0; i < allArenas.Count; i++)
		{
			if (allArenas[i].unlockedAtTrophie <= playerData.trophies)
			{
				level = i;
			}
		}
		return level;
	}

	/// <summary>
	/// Chest levels count arenas from 1.
	/// </summary>
	public int GetHighestUnlockedArenaChestLevel()
	{
		return GetHighestUnlockedArenaLevel() + 1;
	}
	#endregion

	#region Purchases
	public bool HasBoughtIAPPackage(string package)
	{
		return Array.IndexOf(PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.PACKAGES_BOUGHT).Split(','), package) >= 0;
	}

	public void BoughtIAPPackage(string package)
	{
		if (HasBoughtIAPPackage(package))
		{
			return;
		}
		string bought = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.PACKAGES_BOUGHT);
		PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.PACKAGES_BOUGHT, string.IsNullOrEmpty(bought) ? package : bought + "," + package, true);
	}
	#endregion
}
