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
		List<BaseReward> list = new List<BaseReward>();
		var arg = Gold.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var arg2 = Gems.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var arg3 = CommonItem.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var arg4 = UncommonItem.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		var arg5 = RareItem.FirstOrDefault((RewardValue reward) => reward.GameStage == chestGameStage);
		Dictionary<RewardType, RewardValue> dictionary = new Dictionary<RewardType, RewardValue>
		{
			{ RewardType.Gold, arg },
			{ RewardType.Gem, arg2 },
			{ RewardType.CommonItem, arg3 },
			{ RewardType.UncommonItem, arg4 },
			{ RewardType.RareItem, arg5 }
		};
		foreach (KeyValuePair<RewardType, RewardValue> item in dictionary)
		{
			if (item.Value != null)
			{
				list.AddRange(item.Value.CalculateReward(item.Key));
			}
		}
		return list;
	}
}
