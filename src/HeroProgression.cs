/*
 * One hero's mission progress: battles played and won with the hero and how many mission chests
 * (stars) have been claimed.
 */
using System;

[Serializable]
public class HeroProgression
{
	public string heroId;

	public int playedBattles;

	public int wonBattles;

	public int highestClaimed;
}
