/*
 * Checks the shop through Behind: gem and gold purchases, chests, billing through GoogleIAB, the
 * timed starter pack, the item schedule and rewarded ads. OpenShop opens the shop tab and runs a
 * second so its contents exist before a test reads them. Tests seed stored values, type shop
 * actions, and assert stored data, in-memory currency, open panels and log lines.
 * GoogleIAB.StandInPaid is static, so tests that set it restore it in finally.
 */
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        static void OpenShop(Behind game)
        {
            game.Type("Game_BottomBar.ShowShop");
            game.Run(1f);
        }

        [Fact]
        public void GemsBuyAPileOfGold()
        {
            // 500 gems and 100 gold become 440 and 1100: 60 gems buy 1000 gold.
            using var game = new Behind("GEMS", "500", "GOLD", "100");
            OpenShop(game);
            game.Type("Game_Shop.BuyGoldCoins");
            game.Run(1f);
            game.Type("Menu_Shop.BuyClicked");
            game.Run(2f);
            Assert.Equal("440", game.Stored("GEMS"));
            Assert.Equal("1100", game.Stored("GOLD"));
            // shown on the reward panel
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            // The reward panel must open with something to add.
            Assert.DoesNotContain("No rewards to add", game.Log.ToString());
            game.Type("Menu_RewardOpen.CustomRewardDone");
            Assert.False(Behind.IsOpen("Menu_RewardOpen"));
        }

        [Fact]
        public void AGoldChestBoughtWithGemsOpensAndGrants()
        {
            // An empty INVENTORY lets the test see that opening the chest's rewards stores items.
            using var game = new Behind("GEMS", "5000", "INVENTORY", "");
            OpenShop(game);
            game.Type("Game_Shop.BuyWinChestGold");
            game.Run(1f);
            game.Type("Menu_Shop.BuyClicked");
            game.Run(2f);
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            Assert.Equal(5000 - UI_Game_Shop._GoldChestPrice, int.Parse(game.Stored("GEMS")));
            // The gems are spent as a chest skip, and no gems-to-coins conversion is logged.
            Assert.Contains("Sink Gems " + UI_Game_Shop._GoldChestPrice + " Game ChestSkipWait", game.Log.ToString());
            Assert.DoesNotContain("GemsToCoins", game.Log.ToString());
            game.OpenAllRewards();
            Assert.NotEqual("", game.Stored("INVENTORY"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void TooFewGemsShowTheAlertAndMoveNothing()
        {
            // 59 gems is one short of the 60 the gold pile costs, so the alert opens and neither
            // currency moves.
            using var game = new Behind("GEMS", "59", "GOLD", "100");
            OpenShop(game);
            game.Type("Game_Shop.BuyGoldCoins");
            game.Run(1f);
            game.Type("Menu_Shop.BuyClicked");
            game.Run(2f);
            Assert.True(Behind.IsOpen("Alert_Generic"));
            Assert.Equal(59, Behind.Player.hardCurrency);
            Assert.Equal(100, Behind.Player.softCurrency);
        }

        [Fact]
        public void PacksGoToBillingWhichAnswersUnpaid()
        {
            using var game = new Behind("GEMS", "10");
            OpenShop(game);
            game.Type("Game_Shop.BuyStarterPack");
            game.Run(1f);
            // Without StandInPaid set, billing answers unpaid; the loader must not stay open and
            // nothing is granted or recorded.
            Assert.Contains("GoogleIAB: purchase swipe_iap_4_starterpack (unpaid)", game.Log.ToString());
            Assert.False(Behind.IsOpen("Menu_Loader"));
            Assert.Equal(10, Behind.Player.hardCurrency);
            Assert.True(string.IsNullOrEmpty(game.Stored("PACKAGES_BOUGHT")));
        }

        [Fact]
        public void APaidPurchaseGrantsItsPackOnce()
        {
            using var game = new Behind("GEMS", "10");
            OpenShop(game);
            GoogleIAB.StandInPaid = true;
            try
            {
                game.Type("Game_Shop.BuyGems");
                game.Run(2f);
                game.Type("Game_Shop.BuyStarterPack");
                game.Run(2f);
            }
            finally { GoogleIAB.StandInPaid = false; }
            // Both purchases together take 10 gems to 90.
            Assert.Equal(90, Behind.Player.hardCurrency);
            Assert.Equal("90", game.Stored("GEMS"));
            // Only the starter pack is recorded, under an id in a different letter case from the
            // one billing logged.
            Assert.Equal("SWIPE_IAP_4_StarterPack", game.Stored("PACKAGES_BOUGHT"));
            Assert.False(Behind.IsOpen("Menu_Loader"));
            UI_Game_Shop shop = Object.FindObjectOfType<UI_Game_Shop>();
            // After buying, the starter offer hides and the follow-up offer shows.
            Assert.False(shop.starterPack.gameObject.activeSelf);
            Assert.True(shop.followupPack.gameObject.activeSelf);
        }

        [Fact]
        public void OnEvenDaysAfterTheSecondTheCheaperStarterPackCountsDownToMidnight()
        {
            using var game = new Behind();
            var accounts = game.Accounts();
            ((Newtonsoft.Json.Linq.JProperty)accounts.First).Value["Created"] = System.DateTime.UtcNow.AddDays(-2.01);
            System.IO.File.WriteAllText(game.AccountsFile, accounts.ToString());
            game.Restart();
            OpenShop(game);
            UI_Game_Shop shop = Object.FindObjectOfType<UI_Game_Shop>();
            Assert.True(shop.cheaperStarterPack.gameObject.activeSelf);
            Assert.False(shop.starterPack.gameObject.activeSelf);
            // The countdown must read as hours, minutes and seconds.
            Assert.Matches(@"^[0-2]\d:[0-5]\d:[0-5]\d$", shop.cheaperStarterPack.countdownText.text);
        }

        [Fact]
        public void AGemPackFoundOwnedAtStartIsConsumedAndGrantedOnce()
        {
            using var game = new Behind("GEMS", "10");
            GoogleIAB.StandInPaid = true;
            try
            {
                // Paid on the device, but the game ended before it was consumed.
                GoogleIAB.purchaseProduct("swipe_iap_1_pileofgems");
                // The purchase stays unconsumed until the restarted game finds it and grants its
                // gems, taking 10 to 90.
                game.Restart();
                game.Run(2f);
            }
            finally { GoogleIAB.StandInPaid = false; }
            Assert.Equal(90, Behind.Player.hardCurrency);
            Assert.Equal("90", game.Stored("GEMS"));
            game.Type("Game_Main.ShowSettings");
            // Restoring purchases afterwards must not grant the pack a second time.
            game.Type("Menu_Settings.RestorePurchases");
            game.Run(2f);
            Assert.Equal(90, Behind.Player.hardCurrency);
            Assert.DoesNotContain("at IAPManager", game.Log.ToString());
        }

        [Fact]
        public void TheScheduledItemShowsAndIsBoughtWithGold()
        {
            using var game = new Behind("GOLD", "5000");
            OpenShop(game);
            Item item = Object.FindObjectOfType<Item>();
            ItemSchedule.ItemPairData scheduled = Behind.Player.itemSchedule.itemPairs[0].data[0];
            // The shop shows the first item of the first scheduled pair.
            Assert.Equal(scheduled.itemId, item.template.Id);
            game.Type("Item#1.Clicked");
            game.Run(1f);
            Assert.True(Behind.Player.OwnsItem(item.template));
            // The price is (DropRate + 1) × 500 gold: a DropRate of 1 costs 1000 and leaves 4000
            // of 5000.
            Assert.Equal(5000 - ((int)item.template.DropRate + 1) * 500, Behind.Player.softCurrency);
            // The scheduled item's purchase count rises to 1.
            Assert.Equal(1, Behind.Player.itemSchedule.itemPairs[0].data[0].itemsPurchased);
        }

        [Fact]
        public void TooLittleGoldBuysNoItem()
        {
            using var game = new Behind("GOLD", "500");
            OpenShop(game);
            game.Type("Item#1.Clicked");
            game.Run(1f);
            Assert.True(Behind.IsOpen("Alert_Generic"));
            // The 500 gold must stay 500 after the refused buy.
            Assert.Equal(500, Behind.Player.softCurrency);
        }

        [Fact]
        public void TheScheduleOffersOneItemOfEachTypeAndMovesToTheNextPairWhenItsTimeIsUp()
        {
            // Doubled braces are literal braces for string.Format, which fills in the three item
            // ids.
            const string pair = "{{\"data\":[{{\"itemId\":\"{0}\"}},{{\"itemId\":\"{1}\"}},{{\"itemId\":\"{2}\"}}]}}";
            string schedule = "{\"tickStarted\":0,\"itemPairs\":[" + string.Format(pair, "BambooStickItem", "HeadbandItem", "BeadNecklaceItem")
                + "," + string.Format(pair, "DaggersItem", "LeatherCapItem", "JadeAmuletItem") + "]}";
            // With tickStarted 0 the test expects the first pair to have run out: one pair remains
            // and its weapon, DaggersItem, is shown.
            using var game = new Behind("ITEM_SCHEDULE", schedule);
            OpenShop(game);
            Assert.Equal("DaggersItem", Object.FindObjectOfType<Item>().template.Id);
            Assert.Single(Behind.Player.itemSchedule.itemPairs);

            ItemSchedule fresh = ItemSchedule.GetScheduleForItemsInShop();
            Assert.Equal(5, fresh.itemPairs.Count);
            // Every newly built pair must hold exactly a weapon, a helmet and an other-type item,
            // in that order.
            Assert.All(fresh.itemPairs, p => Assert.Equal(new[] { ItemTemplate.ItemType.Weapon, ItemTemplate.ItemType.Helmet, ItemTemplate.ItemType.Other },
                System.Array.ConvertAll(p.data, d => GameData.GetInstance().GetItem(d.itemId).type)));
        }

        [Fact]
        public void AWatchedAdGrantsTheAdBoostUpToThree()
        {
            using var game = new Behind();
            game.Type("Game_Main.OpenShowIncentivisedAd");
            game.Run(1f);
            FenleLio.UI.UI_Button watch = FenleLio.UI.CanvasController.GetPanel<UI_Menu_WatchAdVideo>().watchAdButton;
            TMPro.TMP_Text button = watch.textLocalizer.GetComponent<TMPro.TMP_Text>();
            Assert.Equal("Watch", button.text);
            Assert.True(watch.interactable);
            // Four watches against a cap of three: the boost stops at 3, the button reads Full and
            // turns off, and only three ads are logged as shown.
            for (int i = 0; i < 4; i++)
            {
                game.Type("Menu_WatchAdVideo.WatchAd");
                game.Run(1f);
            }
            Assert.Equal(3, Behind.Player.currentAdBoost);
            // The stored AD_BOOST value begins with the count followed by a comma.
            Assert.StartsWith("3,", game.Stored("AD_BOOST"));
            Assert.Equal("Full", button.text);
            Assert.False(watch.interactable);
            // Splitting on the marker gives one more piece than there are occurrences.
            Assert.Equal(3, game.Log.ToString().Split("Appodeal: show").Length - 1);
            Assert.DoesNotContain("at UI_Menu_WatchAdVideo", game.Log.ToString());
        }
    }
}
