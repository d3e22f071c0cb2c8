/*
 * Gem reward that adds Amount to the player's hard currency and to the gained-gems tally, then
 * reports it to analytics.
 */
using System;
public class GemReward : BaseReward
{
	public GemReward()
	{
		Type = RewardType.Gem;
	}

	public override void GiveReward()
	{
		GameData.GetInstance().playerData.hardCurrency += Amount;
		GameData.GetInstance().GainedGems += Amount;
		GameAnalyticsManager.GemsAcquired(Amount, "GemReward");
	}
}
