/*
 * Gold reward that adds Amount to the player's soft currency and to the gained-coins tally, then
 * reports it to analytics.
 */
using System;
public class GoldReward : BaseReward
{
	public GoldReward()
	{
		Type = RewardType.Gold;
	}

	public override void GiveReward()
	{
		GameData.GetInstance().playerData.softCurrency += Amount;
		GameData.GetInstance().GainedCoins += Amount;
		GameAnalyticsManager.CoinsAcquired(Amount, "CoinReward");
	}
}
