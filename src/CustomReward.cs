/*
 * A reward handed straight to the reward-open panel (shop purchases, special offers): the main
 * reward is shown after any extra rewards.
 */
using System.Collections.Generic;

public class CustomReward
{
	public BaseReward mainReward;

	public List<BaseReward> rewards;
}
