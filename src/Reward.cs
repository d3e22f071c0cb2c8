/*
 * Serializable reward record: an amount flagged as gems or not, plus an optional item or hero.
 */
using System;

[Serializable]
public class Reward
{
	public int amount;

	public bool isGems;

	public ItemTemplate rewardItem;

	public Hero rewardHero;
}
