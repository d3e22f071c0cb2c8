/*
 * The game's analytics events, handed on to the GameAnalytics SDK: currency flows as resource
 * events (Coins, Gems, Exp, Trophies), purchases as business events, matches and the tutorial as
 * progression events, everything else as design events.
 */
using GameAnalyticsSDK;

public static class GameAnalyticsManager
{
	/// <summary>
	/// Enum member names become part of the design event ids through ToString, so renaming a member
	/// changes the id that is sent.
	/// </summary>
	public enum SpecialDealAd
	{
		Robot,
		StarterPack,
	}

	public enum IncentivisedAction
	{
		MainMenuShare,
		UnlockChest,
	}

	/// <summary>
	/// Where a rewarded ad was watched; the chest slots come first, by slot index.
	/// </summary>
	public enum AdLocation
	{
		ChestSlot1,
		ChestSlot2,
		ChestSlot3,
		ChestSlot4,
	}

	public enum Emoji
	{
		Happy,
		Angry,
		Sad,
	}

	/// <summary>
	/// Public and not readonly, so any code can change these values.
	/// </summary>
	public static string gemsCurrency = "Gems";
	public static string gemsCartType = "Shop";

	public static void Initialize()
	{
		GameAnalytics.Initialize();
	}

	/// <summary>
	/// Each pair sends a Source for acquired and a Sink for spent under a fixed currency name. The
	/// item type is always "Game", and the item id is the one given.
	/// </summary>
	public static void CoinsAcquired(int amount, string itemId) { Resource(GAResourceFlowType.Source, "Coins", amount, itemId); }
	public static void CoinsSpent(int amount, string itemId) { Resource(GAResourceFlowType.Sink, "Coins", amount, itemId); }
	public static void GemsAcquired(int amount, string itemId) { Resource(GAResourceFlowType.Source, "Gems", amount, itemId); }
	public static void GemsSpent(int amount, string itemId) { Resource(GAResourceFlowType.Sink, "Gems", amount, itemId); }
	public static void ExpAcquired(int amount, string itemId) { Resource(GAResourceFlowType.Source, "Exp", amount, itemId); }
	public static void ExpSpent(int amount, string itemId) { Resource(GAResourceFlowType.Sink, "Exp", amount, itemId); }
	public static void TrophiesAcquired(int amount, string itemId) { Resource(GAResourceFlowType.Source, "Trophies", amount, itemId); }
	public static void TrophiesSpent(int amount, string itemId) { Resource(GAResourceFlowType.Sink, "Trophies", amount, itemId); }

	/// <summary>
	/// The SDK takes positive amounts only; the direction is in the flow type.
	/// </summary>
	private static void Resource(GAResourceFlowType flow, string currency, int amount, string itemId)
	{
		// For example, CoinsSpent(-200, "Upgrade") and CoinsSpent(200, "Upgrade") both report a
		// Sink of 200. Math.Abs throws OverflowException for int.MinValue.
		GameAnalytics.NewResourceEvent(flow, currency, System.Math.Abs(amount), "Game", itemId);
	}

	/// <summary>
	/// amountInCents is the price in the smallest currency unit, for example 4.99 as 499. The
	/// receipt and signature come from the Google Play purchase.
	/// </summary>
	public static void BoughtItem(string currency, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature)
	{
		GameAnalytics.NewBusinessEventGooglePlay(currency, amountInCents, itemType, itemId, cartType, receipt, signature);
	}

	public static void TrackStartMatch(bool isOnline)
	{
		// Sends the progression "Match:Online" or "Match:Offline".
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Match", isOnline ? "Online" : "Offline");
	}

	public static void MatchEnded(bool singleplayer, float matchLength, bool won)
	{
		// Start and end fall under the same progression only when singleplayer is the opposite of
		// the isOnline passed at the start.
		GameAnalytics.NewProgressionEvent(won ? GAProgressionStatus.Complete : GAProgressionStatus.Fail, "Match", singleplayer ? "Offline" : "Online");
		// Match length is reported as the value of its own design event, in whatever unit the
		// caller measures.
		GameAnalytics.NewDesignEvent("Match:Length", matchLength);
	}

	public static void TutorialStep(int step)
	{
		// Step 3, for example, completes "Tutorial:Step3".
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Tutorial", "Step" + step);
	}

	/// <summary>
	/// GameAnalytics treats colons as hierarchy separators, so an item id containing a colon adds a
	/// level to the event id.
	/// </summary>
	public static void ItemAcquire(string itemId, int amount) { GameAnalytics.NewDesignEvent("Item:Acquire:" + itemId, amount); }
	public static void ItemEquip(ItemTemplate.ItemType type, string itemId) { GameAnalytics.NewDesignEvent("Item:Equip:" + type + ":" + itemId); }
	public static void ItemUpgrade(ItemTemplate.ItemType type, string itemId, int level) { GameAnalytics.NewDesignEvent("Item:Upgrade:" + type + ":" + itemId, level); }
	/// <summary>
	/// Sends the count as it stands at the moment of the call.
	/// </summary>
	public static void ItemsUpgradableCount() { GameAnalytics.NewDesignEvent("Item:UpgradableCount", GameData.GetInstance().GetUpgradableItemsCount()); }
	public static void AdCountToOpenChest(string chestType, int adCount) { GameAnalytics.NewDesignEvent("Chest:AdsToOpen:" + chestType, adCount); }
	public static void WatchedAdAtLocation(AdLocation location) { GameAnalytics.NewDesignEvent("Ad:Watched:" + location); }
	public static void IncentivisedEvent(IncentivisedAction action) { GameAnalytics.NewDesignEvent("Incentivised:" + action); }
	public static void SpecialDealAdClicked(SpecialDealAd ad) { GameAnalytics.NewDesignEvent("SpecialDeal:Clicked:" + ad); }
	public static void DailyChallengeCompleted() { GameAnalytics.NewDesignEvent("DailyChallenge:Completed"); }
	/// <summary>
	/// An enum value is sent by its name, for example Emoji.Sad as "Emoji:Clicked:Sad".
	/// </summary>
	public static void ClickedEmoji(Emoji emoji) { GameAnalytics.NewDesignEvent("Emoji:Clicked:" + emoji); }
	public static void EmojiUsedAtAll() { GameAnalytics.NewDesignEvent("Emoji:FirstUse"); }
	public static void InitialSelectedHero(string heroId) { GameAnalytics.NewDesignEvent("Hero:InitialSelected:" + heroId); }
}
