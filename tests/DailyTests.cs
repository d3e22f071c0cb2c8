/*
 * Checks the daily reward calendar and the daily challenge by seeding the stored DAILY_REWARD or
 * DAILY_CHALLENGE value with JSON through Behind, typing panel handlers, advancing simulated
 * seconds with Run, then reading open panels, player currency and the stored JSON back. Calendar
 * and Challenge build that JSON with a timestamp a chosen number of hours back, so each case picks
 * how long ago the last claim or completion was. Readiness decides both whether the reward panel
 * pops up by itself and whether a click on a day is taken.
 */
using System;
using System.Linq;
using FenleLio.UI;
using Xunit;

namespace Tests
{
    public class DailyTests
    {
        // DAILY_REWARD as the calendar stores it: the last claim (server time, hours back) and the days claimed.
        static string Calendar(int hoursAgo, int claimed) =>
            "{\"LastClaimed\":" + DateTime.SpecifyKind(DateTime.UtcNow.AddHours(-hoursAgo), DateTimeKind.Local).ToBinary() + ",\"ClaimedRewards\":" + claimed + "}";

        [Fact]
        public void TheFirstDailyRewardIsClaimedFromTheGameScreen()
        {
            // An empty calendar carries no last claim and no claimed days, so the first day is
            // claimable at once.
            using var game = new Behind("DAILY_REWARD", "{}");
            int gold = Behind.Player.softCurrency;
            game.Type("Game_Main.ShowDailyReward");
            game.Run(1f);
            Assert.True(Behind.IsOpen("Menu_DailyReward"));
            // The day slots show their looked-up text, not the id.
            Assert.Equal("Day 2", CanvasController.GetPanel<UI_Menu_DailyReward>().rewards[1].transform.Find("description").GetComponent<TMPro.TextMeshProUGUI>().text);
            game.Type("Menu_DailyReward.Reward1Clicked");
            game.Run(1f);
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            // Day one pays 25 gold, and it must reach both the live player and the stored GOLD
            // string.
            Assert.Equal(gold + 25, Behind.Player.softCurrency);
            Assert.Equal((gold + 25).ToString(), game.Stored("GOLD"));
            Assert.Contains("\"ClaimedRewards\":1", game.Stored("DAILY_REWARD"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void AReadyDailyRewardPopsUpOnTheGameScreenAndAfterAFight()
        {
            // 48 hours back with two days claimed makes day three ready, so the panel opens at
            // start before any input is typed.
            using var game = new Behind("DAILY_REWARD", Calendar(48, 2));
            Assert.True(Behind.IsOpen("Menu_DailyReward"));
            game.Type("Menu_DailyReward.ButtonClose");
            game.Type("Game_Main.PlayGameClicked");
            game.Run(15f);
            // Closing the panel without claiming leaves the reward ready, so it pops up again when
            // the fight returns to the game screen.
            game.Fight();
            Assert.True(Behind.IsOpen("Menu_DailyReward"));
            // Counting stacks rather than entries also sees copies added to items already owned.
            int items = Behind.Player.ownedItems.Sum(i => i.stackCount);
            game.Type("Menu_DailyReward.Reward3Clicked");
            game.Run(1f);
            Assert.Contains("\"ClaimedRewards\":3", game.Stored("DAILY_REWARD"));
            // the third day's twenty common items
            Assert.Equal(items + 20, Behind.Player.ownedItems.Sum(i => i.stackCount));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        /// <summary>
        /// One hour back is too soon, so the count stays 1. Twenty-three hours back is enough, so
        /// the wait is under 23 hours. From six claimed, day seven resets the count to 0 rather
        /// than 7.
        /// </summary>
        [Theory]
        [InlineData(1, 1, "Reward2Clicked", 1)]   // the same day: refused
        [InlineData(23, 1, "Reward2Clicked", 2)]  // the next day, days missed alike
        [InlineData(23, 6, "Reward7Clicked", 0)]  // the seventh day wraps the cycle
        public void TheNextRewardWaitsForTheTimeBetweenClaims(int hoursAgo, int claimed, string day, int claimedAfter)
        {
            using var game = new Behind("DAILY_REWARD", Calendar(hoursAgo, claimed));
            Assert.Equal(claimedAfter != claimed, Behind.IsOpen("Menu_DailyReward"));  // pops up only when ready
            game.Type("Game_Main.ShowDailyReward");
            game.Run(1f);
            game.Type("Menu_DailyReward." + day);
            game.Run(1f);
            Assert.Contains("\"ClaimedRewards\":" + claimedAfter, game.Stored("DAILY_REWARD"));
            // A taken claim closes the calendar panel, and a refused one leaves it open.
            Assert.Equal(claimedAfter == claimed, Behind.IsOpen("Menu_DailyReward"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void TheNextRewardTurnsClaimableWhileThePanelIsOpen()
        {
            using var game = new Behind("DAILY_REWARD", Calendar(23, 1));
            // The calendar popped up as ready, so this claim of day two is taken right away and
            // starts a new wait.
            game.Type("Menu_DailyReward.Reward2Clicked");
            game.Run(1f);
            game.Type("Game_Main.ShowDailyReward");
            game.Run(1f);
            var panel = CanvasController.GetPanel<UI_Menu_DailyReward>();
            // Day three is shown but locked, since day two was claimed moments ago.
            Assert.False(panel.rewards[2].interactable);
            UI_Menu_DailyReward.SetBackLastClaimed();  // the time between claims passes
            // The open panel rechecks the time as frames run, so the button unlocks without the
            // panel being reopened.
            game.Run(1f);
            Assert.True(panel.rewards[2].interactable);
        }

        // DAILY_CHALLENGE: wins so far and the completion, hours back (0 for none).
        static string Challenge(int wins, int completedHoursAgo) =>
            "{\"matchesWon\":" + wins + ",\"completedTicks\":" + (completedHoursAgo == 0 ? 0 : DateTime.UtcNow.AddHours(-completedHoursAgo).Ticks) + "}";

        /// <summary>
        /// A stamp of 0 means no completion yet. With 10 wins and a completion the button offers
        /// Claim, and with a completion and no wins it counts down. The expected 22h59min fits a
        /// 24-hour wait: one hour has passed, leaving 23h00, and the seconds spent starting the
        /// game cut it below the full hour.
        /// </summary>
        [Theory]
        [InlineData(0, 0, "0/10 wins")]
        [InlineData(10, 1, "Claim")]
        [InlineData(0, 1, "22h59min")]  // the countdown to the next challenge
        public void TheDailyChallengeButtonShowsWinsClaimOrCountdown(int wins, int completedHoursAgo, string text)
        {
            using var game = new Behind("DAILY_CHALLENGE", Challenge(wins, completedHoursAgo));
            Assert.Contains(text, UnityEngine.Object.FindObjectOfType<DailyChallengeButton>().text.text);
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void TenWinsClaimTheDailyChallengeOnce()
        {
            using var game = new Behind("DAILY_CHALLENGE", Challenge(10, 1));
            int gold = Behind.Player.softCurrency;
            game.Type("Game_Main.ClickedDailyChallenge");
            game.Run(1.5f);
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            game.Type("Menu_RewardOpen.ClickedOpenChest");
            game.Run(1f);
            Assert.True(Behind.Player.softCurrency > gold);  // the chest's first reward, its gold, is granted
            game.Type("Game_Main.ClickedDailyChallenge");
            // Splitting on the marker gives one more piece than it has matches, so 2 pieces means
            // the second click did not complete the challenge again.
            Assert.Equal(2, game.Log.ToString().Split("DailyChallenge:Completed").Length);
            // Claiming resets the win count for the next challenge.
            Assert.Contains("\"matchesWon\":0", game.Stored("DAILY_CHALLENGE"));
            Assert.Contains("22h59min", UnityEngine.Object.FindObjectOfType<DailyChallengeButton>().text.text);
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }
}
