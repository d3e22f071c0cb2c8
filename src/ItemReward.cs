/*
 * Item reward that adds Amount copies of Item to the player's inventory and logs the item id and
 * count to analytics.
 */
using System;

public class ItemReward : BaseReward
{
	public ItemTemplate Item;

	public ItemReward()
	{
		Type = RewardType.Item;
	}

	public override void GiveReward()
	{
		GameData.GetInstance().playerData.AddItem(Item, Amount);
		GameAnalyticsManager.ItemAcquire(Item.Id,Amount);
	}
}
