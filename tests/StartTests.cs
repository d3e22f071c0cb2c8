/*
 * Starts the game from nothing through HostRun or Behind and reads the log to check start-up. A
 * new account goes to the tutorial fight, also under a culture with a decimal comma, while an
 * account given a hero reaches the game screen. HostRun.Play runs a script and returns its log,
 * and ReadAccounts with UserData lets a test edit stored data between runs.
 */
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerGetsAnAccountAndStartsInTheTutorialFight()
        {
            using var host = new HostRun();
            string log = host.Play("wait 2");
            Assert.Contains("PlayFab: LoginWithAndroidDeviceID created new account", log);
            Assert.Contains("PlayFab: GetTitleData", log);
            // The catalog items are fetched exactly four times during start-up.
            Assert.Equal(4, log.Split("PlayFab: GetCatalogItems").Length - 1);
            Assert.Contains("Scene loaded: InGameScene", log);
            Assert.DoesNotContain("Scene loaded: GameScene", log);
        }

        [Fact]
        public void NewPlayerStartsInTheTutorialWhereTheDeviceWritesADecimalComma()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // CurrentCulture is per thread, so the old one is restored in finally for tests that
            // run after this one on the same thread.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                using var game = Behind.NewPlayer();
                Assert.True(Behind.Player.IsShowingTutorial);
                Assert.Equal("InGameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    
        [Fact]
        public void ReturningPlayerWithAHeroEntersTheGameScreenWhereTheSignatureCheckQuits()
        {
            using var host = new HostRun();
            // This first run creates the account that is edited next.
            host.Play("wait 1");
            JObject accounts = host.ReadAccounts();
            JObject data = HostRun.UserData(accounts);
            data["OWNED_HEROES"]["Value"] = "JackieChan";
            data["HERO_PROGRESSION"]["Value"] = "{\"heroes\":[{\"heroId\":\"JackieChan\",\"playedBattles\":3,\"wonBattles\":2}]}";
            // The 25 stored here comes back in the disconnect log line.
            data["IS_INGAME"]["Value"] = "25";
            File.WriteAllText(host.AccountsFile, accounts.ToString());

            string log = host.Play("wait 2");
            Assert.Contains("PlayFab: LoginWithAndroidDeviceID logged in account", log);
            Assert.Contains("Scene loaded: GameScene", log);
            Assert.Contains("Panel opened: Game_Main", log);
            Assert.Contains("Panel opened: Game_BottomBar", log);
            Assert.Contains("Application.Quit", log);
            // The quit ends the run before the script's wait command is echoed.
            Assert.DoesNotContain("> wait 2", log);
            Assert.Contains("Last game was a disconnect and we removed :25", log);
        }
    }
}
