/*
 * One item a hero can wear (weapon, helmet or other): its id, localized name and description keys,
 * rarity, icon and model. A copy in the player's inventory also holds its level and the cards
 * (stackCount) collected toward the next level. Stats per level come from the server's item
 * catalogs (BackendBalancing.itemIds / itemData, entry 0 of each item being empty); the cards and
 * gold an upgrade costs grow with the level and shrink with rarity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Items/Item Template")]
public class ItemTemplate : ScriptableObject
{
	public enum ItemType
	{
		Weapon,
		Helmet,
		Other,
	}

	public enum ItemDropRate
	{
		Common,
		Rare,
		Legendary,
	}

	private static readonly int[] StackCosts = { 1, 1, 2, 4, 10, 20, 50, 100, 200, 400, 800, 1000 };
	private static readonly int[] GoldCosts = { 5, 20, 50, 150, 400, 1000, 2000, 4000, 8000, 20000 };

	public string Id;
	public string Name;
	public string description;
	public ItemType type;
	public ItemDropRate DropRate;
	public Sprite image;
	public GameObject itemObject;
	public int level = 1;
	public int stackCount;

	private BackendBalancing.ItemData GetData(int atLevel)
	{
		BackendBalancing balancing = PlayFabHandler.instance.balancing;
		int index = balancing.itemIds.IndexOf(Id);
		if (index < 0 || atLevel < 0 || atLevel >= balancing.itemData[index].Count)
		{
			return new BackendBalancing.ItemData();
		}
		return balancing.itemData[index][atLevel];
	}

	private int GetMaxLevel()
	{
		int index = PlayFabHandler.instance.balancing.itemIds.IndexOf(Id);
		return index < 0 ? level : PlayFabHandler.instance.balancing.itemData[index].Count - 1;
	}

	public int GetAttackValue() { return GetData(level).damage; }
	public int GetDefenceValue() { return GetData(level).defence; }
	public int GetHpValue() { return GetData(level).hp; }
	public int GetAttackValueNextLevel() { return GetData(level + 1).damage; }
	public int GetDefenceValueNextLevel() { return GetData(level + 1).defence; }
	public int GetHpValueNextLevel() { return GetData(level + 1).hp; }
	public int GetAttackValueLastLevel() { return GetData(level - 1).damage; }
	public int GetDefenceValueLastLevel() { return GetData(level - 1).defence; }
	public int GetHpValueLastLevel() { return GetData(level - 1).hp; }

	/// <summary>
	/// Cards needed for the next level: 2, 4, 10, 20... for a common item from level 1; a rare
	/// item starts one step lower and a legendary item two.
	/// </summary>
	public int GetStackUpgradeCost()
	{
		return StackCosts[Mathf.Clamp(level + 1 - (int)DropRate, 0, StackCosts.Length - 1)];
	}

	/// <summary>
	/// Gold for the next level: 5, 20, 50... from level 1, times 1, 2 or 3 by rarity.
	/// </summary>
	public int GetUpgradeCost()
	{
		return GoldCosts[Mathf.Clamp(level - 1, 0, GoldCosts.Length - 1)] * ((int)DropRate + 1);
	}

	public bool IsMaxUpgraded()
	{
		return level >= GetMaxLevel();
	}

	public bool CanBeUpgraded()
	{
		return !IsMaxUpgraded() && stackCount >= GetStackUpgradeCost();
	}

	public bool IsMissingCards()
	{
		return !IsMaxUpgraded() && stackCount < GetStackUpgradeCost();
	}
}
