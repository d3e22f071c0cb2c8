/*
 * Plays whole fights through the host process with HostRun and reads the printed log. Each typed
 * line is echoed after "> ", so input can be ordered against the game's reactions. The last two
 * tests use Behind and call EloRating directly.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class FightTests
    {
        /// <summary>
        /// Each swipe line gives a shape name, a strength and the swipe kind, and 90 is the
        /// strength used for every accepted swipe here.
        /// </summary>
        static readonly string Punch = "InputManager.SendShape LineH 90 swipe", Kick = "InputManager.SendShape Side 90 swipe", Block = "InputManager.SendShape LineV 90 swipe";

        [Fact]
        public void NewPlayerPlaysTheTutorialFightToAWinAndIsNotSentToItAgain()
        {
            using var host = new HostRun();
            // A kick comes before the punch the tutorial asks for. Then come punch, kick and block
            // in the tutorial's order, with waits for each step's prompt.
            var input = new List<string> { "wait 6", Kick, "wait 1", Punch, "wait 2", Kick, "wait 2", Block, "wait 2" };
            // Thirty punches a second apart bring the opponent down.
            input.AddRange(Enumerable.Repeat(new[] { Punch, "wait 1" }, 30).SelectMany(x => x));
            input.AddRange(new[] { "wait 4", "Menu_Reward.ClickedClose", "InGame_FightEnd.ClickedBackToMenu", "wait 3" });
            string log = host.Play(input.ToArray());

            // The asked-for swipe is taken, another is refused: the first kick, before the punch, does not end the step.
            int firstKick = log.IndexOf("> " + Kick), punch = log.IndexOf("> " + Punch);
            Assert.True(firstKick < punch);
            Assert.True(log.IndexOf("Show tutorial: LightKick") > punch);
            Assert.Contains("Tutorial:Step3", log);
            Assert.Contains("Damage", log);
            Assert.Contains("on Player2", log);
            Assert.Contains("PlayFab: ExecuteCloudScript", log);
            Assert.Contains("Panel opened: InGame_FightEnd", log);
            // The reward window opens over the fight's end and closes back to it.
            Assert.True(log.IndexOf("Panel opened: InGame_FightEnd", log.IndexOf("Panel closed: Menu_Reward")) > 0);
            Assert.Contains("Scene loaded: GameScene", log);
            // The win put a chest in the first free slot.
            JObject data = HostRun.UserData(host.ReadAccounts());
            // The CHESTS value is itself a JSON string, so it is parsed a second time. A nonzero
            // Type in slot 0 means a chest was stored there.
            Assert.NotEqual(0, (int)JObject.Parse((string)data["CHESTS"]["Value"])["Chests"][0]["Type"]);

            // The same DataPath keeps the account, so the second run logs into it and goes to the
            // game screen instead of the tutorial fight.
            string second = host.Play("wait 2");
            Assert.Contains("logged in account", second);
            Assert.DoesNotContain("Scene loaded: InGameScene", second);
            Assert.Contains("Scene loaded: GameScene", second);
        }

        [Fact]
        public void ARageAttackWithoutFullRageAndAWeakSwipeAreRefused()
        {
            using var host = new HostRun();
            string log = host.Play("wait 6", Punch, "wait 2", Kick, "wait 2", Block, "wait 3",
                "InputManager.SendShape Bag 90 swipe", "wait 2", "InputManager.SendShape W 20 swipe", "wait 2", "InputManager.SendShape W 90 swipe");
            int from = log.IndexOf("> InputManager.SendShape Bag"), to = log.IndexOf("> InputManager.SendShape W 90");
            Assert.True(from > 0 && to > from);
            // No hit lands on the opponent between the Bag swipe and the strong W swipe, so
            // neither the rage attack without full rage nor the 20-strength W did damage.
            Assert.DoesNotContain("on Player2", log.Substring(from, to - from));
        }

        [Fact]
        public void TheFightScreensHeroesButtonLoadsTheHeroScene()
        {
            using var game = Behind.NewPlayer();
            game.Type("InGame_Main.ShowHeroes");
            game.Run(3f);
            Assert.Equal("HeroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData(1500, 1500, true, 1515)]
        [InlineData(1500, 1500, false, 1485)]
        [InlineData(0, 400, false, 0)]
        public void TrophiesMoveByTheEloRule(int score, int opponent, bool won, int expected)
        {
            // With equal ratings, 1500 ± 15 fits a factor of 30 on an expected result of one half.
            // A loser rated 0 against 400 would drop by about 2.7 but stays at 0.
            Assert.Equal(expected, EloRating.UpdateScores(score, opponent, won));
        }
    }
}
