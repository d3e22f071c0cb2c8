/*
 * Drop weight of one item rarity: the base weight, and how strongly items the player holds few
 * cards of are boosted, up to a limit.
 */
using System;

[Serializable]
public class DropRateInfo
{
	public ItemTemplate.ItemDropRate dropKind;

	public float dropRate;

	public float boostLowCount;

	public float maxBoost;
}
