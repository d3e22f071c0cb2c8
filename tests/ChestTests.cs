/*
 * Drives the chest slots, the free chest and reward opening through a running game and checks both
 * the panels on screen and the stored player data. Each test builds a Behind from pairs of a
 * stored key and its value, sends panel actions by name with Type, advances time with Run and
 * reads saved values back with Stored. Chests writes a slot list in the stored JSON form, and
 * StoredSlot reads one slot back, so a test can seed slots and then see how the game rewrote them.
 * Time checks compare against the game's server time through Now rather than the local clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class ChestTests
    {
        // Stored slots in the game's JSON form: (type, ready time as binary); 0 is not started.
        static string Chests(params (ChestType type, long time)[] slots) =>
            new JObject { ["Chests"] = new JArray(slots.Select(s => new JObject { ["Level"] = 1, ["Type"] = (int)s.type, ["Time"] = s.time, ["AdCount"] = 0 })) }.ToString();

        /// <summary>
        /// Parses the saved CHESTS value again on each call, so it sees what the game last stored.
        /// i is the zero-based slot index, while ChestButton#1 names the first slot.
        /// </summary>
        static JToken StoredSlot(Behind game, int i) => JObject.Parse(game.Stored("CHESTS"))["Chests"][i];

        /// <summary>
        /// Server time as the game reads it; stored ready times are compared against this.
        /// </summary>
        static DateTime Now => GameManager.Instance.GetServerTime();

        /// <summary>
        /// A loss followed by a win must add exactly one chest. Slot 0 keeps its seeded Silver, the
        /// win lands in slot 1 as the first empty one, and slot 2 stays at type 0.
        /// </summary>
        [Fact]
        public void AWonFightFillsTheFirstFreeSlotAndALostOneNothing()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Silver, 0)));
            GameEventsManager.GameOver(false);
            GameEventsManager.GameOver(true);
            // Advances the game one second so the GameOver results reach the stored data before it
            // is read.
            game.Run(1f);
            Assert.Equal((int)ChestType.Silver, (int)StoredSlot(game, 0)["Type"]);
            Assert.NotEqual(0, (int)StoredSlot(game, 1)["Type"]);
            Assert.Equal(0, (int)StoredSlot(game, 2)["Type"]);
        }

        /// <summary>
        /// Starting the timer on the first chest makes its stored Time a future instant. Tapping
        /// the second chest while that one counts down brings up Alert_Generic instead of the
        /// options, and the second chest's Time stays 0.
        /// </summary>
        [Fact]
        public void ASlotOpensTheOptionsAndOnlyOneChestCountsDown()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Bronze, 0), (ChestType.Silver, 0)));
            game.Type("ChestButton#1.ClickedChest");
            Assert.True(Behind.IsOpen("Menu_ChestOptions"));
            game.Type("Menu_ChestOptions.ClickedStartTimer");
            game.Run(1f);
            Assert.True(DateTime.FromBinary((long)StoredSlot(game, 0)["Time"]) > Now);

            game.Type("ChestButton#2.ClickedChest");
            Assert.True(Behind.IsOpen("Alert_Generic"));
            Assert.False(Behind.IsOpen("Menu_ChestOptions"));
            Assert.Equal(0L, (long)StoredSlot(game, 1)["Time"]);
        }

        [Fact]
        public void AReadyChestOpensAndGrantsItsRewardsOneAtATime()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Bronze, 0)));
            game.Type("ChestButton#1.ClickedChest");
            game.Type("Menu_ChestOptions.ClickedStartTimer");
            // Setting the chest time to the current server time makes the started chest ready at
            // once, without waiting out its unlock time.
            ChestManager.Instance.SetChestTime(ChestManager.Instance.Chests[0], Now);
            game.Run(1f);
            // Gold is read after the chest is ready and before it opens, so the later comparison
            // counts only what the chest grants.
            int gold = Behind.Player.softCurrency;
            game.Type("ChestButton#1.ClickedChest");
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            game.Type("Menu_RewardOpen.ClickedOpenChest");
            game.Run(1f);
            // Gold comes first, the items on later taps.
            Assert.True(Behind.Player.softCurrency > gold);
            Assert.Empty(Behind.Player.ownedItems);
            // OpenAllRewards taps through the remaining rewards. Afterwards the stored GOLD must
            // equal the in-memory balance, the stored INVENTORY must begin with the first owned
            // item's id, and the opened slot is emptied back to type 0.
            game.OpenAllRewards();
            Assert.NotEmpty(Behind.Player.ownedItems);
            Assert.Equal(Behind.Player.softCurrency.ToString(), game.Stored("GOLD"));
            Assert.StartsWith(Behind.Player.ownedItems[0].Id, game.Stored("INVENTORY"));
            Assert.Equal(0, (int)StoredSlot(game, 0)["Type"]);
        }

        /// <summary>
        /// With 3 gems, finishing the Silver chest now is refused: the alert's yes button sends the
        /// player to Game_Shop and the gems stay at 3. The Bronze chest costs 2, which leaves 1 in
        /// the stored GEMS and opens the chest straight into Menu_RewardOpen.
        /// </summary>
        [Fact]
        public void FinishingNowTakesGemsOrSendsToTheShop()
        {
            using var game = new Behind("GEMS", "3", "CHESTS", Chests((ChestType.Silver, 0), (ChestType.Bronze, 0)));
            game.Type("ChestButton#1.ClickedChest");
            game.Type("Menu_ChestOptions.ClickedComplete");
            Assert.True(Behind.IsOpen("Alert_Generic"));
            // Invokes the alert's yes button directly, as a tap on it would.
            UnityEngine.Object.FindObjectOfType<UI_Alert_Generic>().yesButton.onClick.Invoke();
            game.Run(1f);
            Assert.True(Behind.IsOpen("Game_Shop"));
            Assert.Equal(3, Behind.Player.hardCurrency);

            // Bronze unlocks in 15 minutes: 2 gems.
            game.Type("Game_BottomBar.ShowHome");
            game.Type("ChestButton#2.ClickedChest");
            game.Type("Menu_ChestOptions.ClickedComplete");
            game.Run(1f);
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            Assert.Equal("1", game.Stored("GEMS"));
        }

        /// <summary>
        /// The half-timer ad must move the ready time 30 minutes earlier than it was when the timer
        /// began, and count one ad in AdCount.
        /// </summary>
        [Fact]
        public void AWatchedAdTakesHalfAnHourOff()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Silver, 0)));
            game.Type("ChestButton#1.ClickedChest");
            game.Type("Menu_ChestOptions.ClickedHalfTimer");
            // Read right after the request, before the ad reward can change it, so it serves as
            // the base for the 30-minute check.
            DateTime started = ChestManager.Instance.Chests[0].ReadyToOpenTime;
            // The loader closes as the ad starts, before it ends.
            for (int i = 0; i < 30 && !game.Log.ToString().Contains("video shown"); i++)
                game.Run(Host.Program.FrameTime);
            Assert.False(Behind.IsOpen("Menu_Loader"));
            Assert.DoesNotContain("video closed", game.Log.ToString());
            // Two more seconds let the ad's reward be applied and saved.
            game.Run(2f);
            Assert.Equal(started.AddMinutes(-30), DateTime.FromBinary((long)StoredSlot(game, 0)["Time"]));
            Assert.Equal(1, (int)StoredSlot(game, 0)["AdCount"]);
            game.Run(10f);  // the loader timeout stopped when the ad ended, so no AppodealManager.CancelAd (it logs this)
            Assert.DoesNotContain("appodeal video loaded", game.Log.ToString());
        }

        /// <summary>
        /// After all of the free chest's rewards are taken, gold is above 100 and FREE_CHEST holds
        /// a binary DateTime 3.9 to 4 hours ahead of server time. A second tap only shows the popup
        /// text box, and it must not throw a NullReferenceException from a UI_ class.
        /// </summary>
        [Fact]
        public void TheFreeChestOpensOnceThenShowsItsCooldown()
        {
            using var game = new Behind();
            game.Type("Game_Main.OpenFreeChest");
            game.OpenAllRewards();
            Assert.True(Behind.Player.softCurrency > 100);
            DateTime ready = DateTime.FromBinary(long.Parse(game.Stored("FREE_CHEST")));
            Assert.InRange((ready - Now).TotalHours, 3.9, 4);

            game.Type("Game_Main.OpenFreeChest");
            Assert.False(Behind.IsOpen("Menu_RewardOpen"));
            Assert.True(CanvasController.GetPanel<UI_Game_Main>().popupTextBox.gameObject.activeSelf);
            // Carriage returns are dropped so that the expected \n before the stack frame matches
            // with either line ending.
            Assert.DoesNotContain("ERROR: System.NullReferenceException: Object reference not set to an instance of an object.\n   at UI_", game.Log.ToString().Replace("\r", ""));
        }

        /// <summary>
        /// Four locked slots with none counting down. At start the game shows Alert_Generic. After
        /// a second, the Bronze chest at index 1 is ready and has a stored Time, while the Silver
        /// chest at index 0 is not ready.
        /// </summary>
        [Fact]
        public void OnlyLockedChestsLeftUnlockTheSmallestOnTheGameScreen()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Silver, 0), (ChestType.Bronze, 0), (ChestType.Magic, 0), (ChestType.Silver, 0)));
            Assert.True(Behind.IsOpen("Alert_Generic"));
            game.Run(1f);
            Assert.True(ChestManager.Instance.Chests[1].IsReady);
            Assert.False(ChestManager.Instance.Chests[0].IsReady);
            Assert.NotEqual(0L, (long)StoredSlot(game, 1)["Time"]);
        }

        /// <summary>
        /// A Gems5 reward created outside any panel still adds exactly 5 gems once the game has run
        /// for a second.
        /// </summary>
        [Fact]
        public void ACustomRewardIsGrantedWhenShown()
        {
            using var game = new Behind();
            var reward = UnityEngine.ScriptableObject.CreateInstance<RewardObject>();
            reward.type = RewardObject.RewardType.Gems5;
            int gems = Behind.Player.hardCurrency;
            reward.DoReward();
            game.Run(1f);
            Assert.Equal(gems + 5, Behind.Player.hardCurrency);
        }

        /// <summary>
        /// Instantiate returns a copy of the daggers template, so setting level 99 leaves the
        /// shared game data unchanged for other tests.
        /// </summary>
        static ItemTemplate Maxed()
        {
            ItemTemplate item = UnityEngine.Object.Instantiate(GameData.GetInstance().GetItem("DaggersItem"));
            item.level = 99;
            return item;
        }

        // The bar of the shown reward, at its end.
        static float Bar() => UnityEngine.Object.FindObjectsOfType<RewardItem>().Last().progressbar.sizeDelta.x;

        /// <summary>
        /// The custom reward shows its two extras before its main gem reward, and each reward is
        /// granted as it is shown. After two CustomRewardDone taps the panel is still open, with
        /// gold up by 10 and gems up by 5, and only the third tap closes it. The maxed item's bar
        /// must reach a width of 244 or more.
        /// </summary>
        [Fact]
        public void ACustomRewardShowsItsExtrasThenItsMainOneAndAMaxedItemFillsItsBar()
        {
            using var game = new Behind();
            int gold = Behind.Player.softCurrency, gems = Behind.Player.hardCurrency;
            CanvasController.OpenPanel(Panels.Menu.RewardOpen, null, true, false);
            CanvasController.GetPanel<UI_Menu_RewardOpen>().AddCustomReward(new CustomReward
            {
                rewards = new List<BaseReward> { new ItemReward { Item = Maxed(), Amount = 1 }, new GoldReward { Amount = 10 } },
                mainReward = new GemReward { Amount = 5 }
            });
            // Five seconds let the bar's fill run before its width is read.
            game.Run(5f);
            Assert.True(Bar() >= 244f);
            for (int i = 0; i < 2; i++)
            {
                game.Type("Menu_RewardOpen.CustomRewardDone");
                game.Run(1f);
                Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            }
            Assert.Equal((gold + 10, gems + 5), (Behind.Player.softCurrency, Behind.Player.hardCurrency));
            game.Type("Menu_RewardOpen.CustomRewardDone");
            Assert.False(Behind.IsOpen("Menu_RewardOpen"));
        }

        /// <summary>
        /// A chest opened with a given reward list must show the maxed item with a full bar, as the
        /// custom-reward path does.
        /// </summary>
        [Fact]
        public void AMaxedItemFromAChestFillsItsBar()
        {
            using var game = new Behind();
            ChestManager.Instance.OpenChest(ChestType.Silver, new List<BaseReward> { new ItemReward { Item = Maxed(), Amount = 1 } });
            game.Run(1f);
            game.Type("Menu_RewardOpen.ClickedOpenChest");
            game.Run(5f);
            Assert.True(Bar() >= 244f);
        }

        /// <summary>
        /// An empty CHESTS value leaves every slot empty. A won fight still puts a chest in the
        /// first slot, and tapping it opens Menu_ChestOptions with no exception in the log.
        /// </summary>
        [Fact]
        public void UnstoredSlotsStayEmptyAndAWonChestBesideThemOpensItsOptions()
        {
            using var game = new Behind("CHESTS", "");
            game.Run(1f);
            GameEventsManager.GameOver(true);
            game.Run(1f);
            game.Type("ChestButton#1.ClickedChest");
            Assert.True(Behind.IsOpen("Menu_ChestOptions"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        /// <summary>
        /// With four stored chests, a win grants nothing: LastRewardedChest stays None and
        /// GetFreeChestSlot returns -1.
        /// </summary>
        [Fact]
        public void NoChestWhenAllSlotsAreFull()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Silver, 0), (ChestType.Bronze, 0), (ChestType.Magic, 0), (ChestType.Silver, 0)));
            GameEventsManager.GameOver(true);
            game.Run(1f);
            Assert.Equal(ChestType.None, ChestManager.Instance.LastRewardedChest);
            Assert.Equal(-1, SwipeUtilities.Chests.GetFreeChestSlot());
        }

        /// <summary>
        /// A CHESTS value in the comma-separated form must be read and then saved back as JSON. The
        /// test expects slot 0 to become Magic at level 2, slot 1 Bronze and slot 2 empty.
        /// </summary>
        [Fact]
        public void TheOldCommaFormatIsConvertedAndSavedAsJson()
        {
            using var game = new Behind("CHESTS", "4,2,0,0,1,0,,,");
            game.Run(1f);
            JToken stored = JObject.Parse(game.Stored("CHESTS"))["Chests"];
            Assert.Equal((int)ChestType.Magic, (int)stored[0]["Type"]);
            Assert.Equal(2, (int)stored[0]["Level"]);
            Assert.Equal((int)ChestType.Bronze, (int)stored[1]["Type"]);
            Assert.Equal(0, (int)stored[2]["Type"]);
        }

        /// <summary>
        /// Five stored entries, the second of them None, go into four slots. The None entry is
        /// skipped once, so the other four chests keep their order.
        /// </summary>
        [Fact]
        public void MoreStoredChestsThanSlotsSkipAnEmptyOneOnce()
        {
            using var game = new Behind("CHESTS", Chests((ChestType.Bronze, 0), (ChestType.None, 0), (ChestType.Silver, 0), (ChestType.Magic, 0), (ChestType.Bronze, 0)));
            Assert.Equal(new[] { ChestType.Bronze, ChestType.Silver, ChestType.Magic, ChestType.Bronze }, ChestManager.Instance.Chests.Select(c => c.ChestType));
        }

        /// <summary>
        /// A ready time 5 hours in the past must restart the free chest at about now, and one 1
        /// hour in the past at about 4 hours ahead. The lower bound sits 0.01 hours low because Now
        /// is read after OpenChest.
        /// </summary>
        [Theory]
        [InlineData(5, 0)]
        [InlineData(1, 4)]
        public void TheFreeChestRestartsFromNowOrFromItsReadyTime(int hoursAgo, int hoursAhead)
        {
            using var game = new Behind();
            ChestContainer free = ChestManager.Instance.FreeChest;
            free.ReadyToOpenTime = Now.AddHours(-hoursAgo);
            ChestManager.Instance.OpenChest(free);
            Assert.InRange((free.ReadyToOpenTime - Now).TotalHours, hoursAhead - 0.01, hoursAhead);
        }

        /// <summary>
        /// At stage 2, only the stage-2 gold entry comes back, fixed at 9 because its MinValue
        /// equals its MaxValue. The gem entry, with a DropChance of 0, adds nothing, so exactly one
        /// reward is returned.
        /// </summary>
        [Fact]
        public void RewardsFollowTheDropChanceAndTheGameStage()
        {
            var chest = UnityEngine.ScriptableObject.CreateInstance<ChestReward>();
            chest.Gold = new List<RewardValue> { new RewardValue { DropChance = 1, GameStage = 1, MinValue = 5, MaxValue = 5 }, new RewardValue { DropChance = 1, GameStage = 2, MinValue = 9, MaxValue = 9 } };
            chest.Gems = new List<RewardValue> { new RewardValue { DropChance = 0, GameStage = 2, MinValue = 9, MaxValue = 9 } };
            // The item lists are left empty so that no item reward can join the single gold
            // reward.
            chest.CommonItem = chest.UncommonItem = chest.RareItem = new List<RewardValue>();
            BaseReward gold = Assert.Single(chest.GetRewards(2));
            Assert.Equal(RewardType.Gold, gold.Type);
            Assert.Equal(9, gold.Amount);
        }
    }
}
