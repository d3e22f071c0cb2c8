/*
 * Asset holding per-stage reward tables for one chest type and rolling them into a flat list of
 * rewards. GetRewards takes, from each of the five category lists, the first entry whose GameStage
 * matches the chest's stage and lets that entry roll its own drop and amounts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "ChestReward", menuName = "Rewards/Chest Reward")]
public class ChestReward : ScriptableObject
{
	public ChestType Type;

	public List<RewardValue> Gold;

	public List<RewardValue> Gems;

	public List<RewardValue> CommonItem;

	public List<RewardValue> UncommonItem;

	public List<RewardValue> RareItem;

	public List<BaseReward> GetRewards(int chestGameStage)
	{
		List<BaseReward> rewards = new List<BaseReward>();
		// FirstOrDefault yields null when a list has no entry for the stage, e.g. Gems defined
		// only for stages 1 and 2 give no gem entry at stage 3.
		var goldValue = Gold.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var gemsValue = Gems.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var commonItemValue = CommonItem.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var uncommonItemValue = UncommonItem.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var rareItemValue = RareItem.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		Dictionary<RewardType, RewardValue> dictionary = new Dictionary<RewardType, RewardValue>
		{
			{ RewardType.Gold, goldValue },
			{ RewardType.Gem, gemsValue },
			{ RewardType.CommonItem, commonItemValue },
			{ RewardType.UncommonItem, uncommonItemValue },
			{ RewardType.RareItem, rareItemValue }
		};
		foreach (KeyValuePair<RewardType, RewardValue> item in dictionary)
		{
			// Categories without a matching entry are skipped; a matched entry can still add
			// nothing if its drop roll fails.
			if (item.Value != null)
			{
				rewards.AddRange(item.Value.CalculateReward(item.Key));
			}
		}
		return rewards;
	}
}
