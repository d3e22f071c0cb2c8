/*
 * The game's balancing as the server hands it out. Load reads the title data: the live version,
 * cumulative XP per player level, hero and per-level player stats ("hp|defence|attack"), chest
 * durations in seconds, gold and XP boosts by ads watched, shop prices, special (purchase-only)
 * heroes and the hero missions and prices (GenericInfo, JSON). PlayFabHandler adds the item
 * catalogs to itemIds, itemData (per item, entry 0 empty, then one per level) and itemSets.
 * progression keeps each hero's battles and claimed mission chests in the player's data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BackendBalancing
{
	[Serializable]
	public class ItemData
	{
		public int hp;
		public int defence;
		public int damage;
		public int specialMoveDamage;
	}

	/// <summary>
	/// A set: wearing every named item (a name may also be the hero's id) adds the bonuses, as
	/// fractions, to the item stats.
	/// </summary>
	[Serializable]
	public class ItemSet
	{
		public string setName;
		public List<string> itemNames = new List<string>();
		public float damageBonus;
		public float defenceBonus;
		public float hpBonus;
	}

	[Serializable]
	public class DailyFight
	{
		public int year;
		public int dayOfYear;
		public int fights;
	}

	/// <summary>
	/// Ten wins complete the daily challenge; the next one opens a day after completion.
	/// </summary>
	[Serializable]
	public struct DailyChallenge
	{
		public int matchesWon;
		public long completedTicks;

		private DateTime nextReady
		{
			get { return new DateTime(completedTicks) + TimeSpan.FromDays(1); }
		}

		public bool isChallengeReady
		{
			get { return GameManager.Instance.GetServerTime() >= nextReady; }
		}

		public TimeSpan timeToNextReady
		{
			get { return nextReady - GameManager.Instance.GetServerTime(); }
		}

		public void AddWin()
		{
			if (isChallengeReady && matchesWon < 10)
			{
				matchesWon++;
				if (matchesWon >= 10)
				{
					completedTicks = GameManager.Instance.GetServerTime().Ticks;
				}
			}
		}
	}

	/// <summary>
	/// Reads and writes the HERO_PROGRESSION user data on every call, so a cleared value reads as
	/// no progress.
	/// </summary>
	public class Progression
	{
		[Serializable]
		public class SaveData
		{
			public List<HeroProgression> heroes = new List<HeroProgression>();
		}

		private SaveData Read()
		{
			string json = PlayFabHandler.instance.GetDataFor(PlayFabHandler.UserDataEnum.HERO_PROGRESSION);
			SaveData save = string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<SaveData>(json);
			return save ?? new SaveData();
		}

		public HeroProgression GetProgression(string heroId)
		{
			return Read().heroes.Find(h => h.heroId == heroId) ?? new HeroProgression { heroId = heroId };
		}

		public void SetProgression(HeroProgression progression)
		{
			SaveData save = Read();
			save.heroes.RemoveAll(h => h.heroId == progression.heroId);
			save.heroes.Add(progression);
			PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.HERO_PROGRESSION, JsonUtility.ToJson(save), true);
		}

		public int GetTotalPlayedMatches()
		{
			int total = 0;
			Read().heroes.ForEach(h => total += h.playedBattles);
			return total;
		}

		public int GetTotalWonMatches()
		{
			int total = 0;
			Read().heroes.ForEach(h => total += h.wonBattles);
			return total;
		}

		/// <summary>
		/// Records a finished match with the hero: its battles, the session count and, for a win,
		/// the daily challenge.
		/// </summary>
		public void AddMatch(string heroId, bool won)
		{
			HeroProgression progression = GetProgression(heroId);
			progression.playedBattles++;
			if (won)
			{
				progression.wonBattles++;
			}
			SetProgression(progression);

			GameData.GetInstance().MatchesPlayedThisSession++;
			if (won)
			{
				DailyChallenge challenge = GameData.GetInstance().playerData.dailyChallenge;
				challenge.AddWin();
				GameData.GetInstance().playerData.dailyChallenge = challenge;
			}
		}
	}

	public bool hasBeenLoaded = false;

	public List<string> itemIds = new List<string>();
	public List<List<ItemData>> itemData = new List<List<ItemData>>();
	public List<ItemSet> itemSets = new List<ItemSet>();

	public List<int> cumulativeXpNeeded = new List<int>();
	public List<int> shopPrices = new List<int>();
	public List<string> specialHeroes = new List<string>();
	public GenericBackendInfo genericInfo;
	public Progression progression = new Progression();

	private Dictionary<string, Vector3> heroStats = new Dictionary<string, Vector3>();
	private List<Vector3> playerStats = new List<Vector3>();
	private Dictionary<ChestType, float> chestDurations = new Dictionary<ChestType, float>();
	private List<float> goldBoosts = new List<float>();
	private List<float> xpBoosts = new List<float>();

	public void Load(Dictionary<string, string> data)
	{
		GameData.GetInstance().LiveVersion = data["LiveVersion"];
		cumulativeXpNeeded = ParseList(data["XpNeeded"], int.Parse);
		shopPrices = ParseList(data["ShopPrices"], int.Parse);
		specialHeroes = new List<string>(data["SpecialHeroes"].Split(','));
		goldBoosts = ParseList(data["GoldBoost"], ParseFloat);
		xpBoosts = ParseList(data["XPBoost"], ParseFloat);
		playerStats = ParseList(data["PlayerStats"], ParseStats);

		foreach (string entry in data["ChestDurations"].Split(','))
		{
			string[] parts = entry.Split('|');
			chestDurations[(ChestType)Enum.Parse(typeof(ChestType), parts[0])] = ParseFloat(parts[1]);
		}

		foreach (string entry in data["HeroStats"].Split(','))
		{
			int split = entry.IndexOf('|');
			heroStats[entry.Substring(0, split)] = ParseStats(entry.Substring(split + 1));
		}

		genericInfo = ScriptableObject.CreateInstance<GenericBackendInfo>();
		JsonUtility.FromJsonOverwrite(data["GenericInfo"], genericInfo);

		hasBeenLoaded = true;
	}

	private static List<T> ParseList<T>(string value, Converter<string, T> parse)
	{
		return new List<T>(Array.ConvertAll(value.Split(','), parse));
	}

	private static float ParseFloat(string value)
	{
		return float.Parse(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "hp|defence|attack" as x, y and z.
	/// </summary>
	private static Vector3 ParseStats(string value)
	{
		string[] parts = value.Split('|');
		return new Vector3(ParseFloat(parts[0]), ParseFloat(parts[1]), ParseFloat(parts[2]));
	}

	public float GetChestDuration(ChestType type)
	{
		float seconds;
		return chestDurations.TryGetValue(type, out seconds) ? seconds : 0f;
	}

	public float GetGoldBoost(int adsWatched)
	{
		return goldBoosts.Count == 0 ? 1f : goldBoosts[Mathf.Clamp(adsWatched, 0, goldBoosts.Count - 1)];
	}

	public float GetXPBoost(int adsWatched)
	{
		return xpBoosts.Count == 0 ? 1f : xpBoosts[Mathf.Clamp(adsWatched, 0, xpBoosts.Count - 1)];
	}

	public Vector3 GetHeroStats(string heroId)
	{
		Vector3 stats;
		return heroStats.TryGetValue(heroId, out stats) ? stats : Vector3.zero;
	}

	public Vector3 GetPlayerStats(int level)
	{
		return playerStats.Count == 0 ? Vector3.zero : playerStats[Mathf.Clamp(level, 0, playerStats.Count - 1)];
	}

	/// <summary>
	/// Multipliers for the items' damage (x), defence (y) and hp (z): 1 plus the bonuses of every
	/// set the hero and items complete.
	/// </summary>
	public Vector3 GetSetBonus(List<ItemTemplate> items, string heroId)
	{
		List<string> worn = new List<string> { heroId };
		if (items != null)
		{
			items.ForEach(item => { if (item != null) worn.Add(item.Id); });
		}

		Vector3 bonus = Vector3.one;
		foreach (ItemSet set in itemSets)
		{
			if (set.itemNames.Count > 0 && set.itemNames.TrueForAll(worn.Contains))
			{
				bonus += new Vector3(set.damageBonus, set.defenceBonus, set.hpBonus);
			}
		}
		return bonus;
	}

	public int GetHighestClaimedStar(string heroId)
	{
		return progression.GetProgression(heroId).highestClaimed;
	}

	public int GetWonBattles(string heroId)
	{
		return progression.GetProgression(heroId).wonBattles;
	}
}
