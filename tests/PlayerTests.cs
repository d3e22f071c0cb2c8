/*
 * Checks player-facing menus through Behind: the leaderboard against extra accounts, renaming,
 * levelling, arenas, sharing, resetting the device and unlocking everything. WithOthers writes
 * extra accounts into game.AccountsFile, so lookups see three players. Most tests type panel
 * actions, run the clock and compare panel contents, stored values or log lines. The last test
 * checks the XP-to-level and trophies-to-arena tables directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using FenleLio.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        /// <summary>Stores two more accounts in the PlayFab stand-in: Rival above the player, Rookie below.</summary>
        static Behind WithOthers(params string[] userData)
        {
            // userData goes straight to Behind as key and value pairs for the player's stored
            // data.
            var game = new Behind(userData);
            JObject accounts = game.Accounts();
            accounts["AAAA000000000001"] = Account("Rival", 2000);
            // Rival at 2000 trophies and Rookie at 100 bracket the player, whose row is expected
            // at position 2.
            accounts["AAAA000000000002"] = Account("Rookie", 100);
            System.IO.File.WriteAllText(game.AccountsFile, accounts.ToString());
            return game;
        }

        /// <summary>
        /// Only the fields shown here are set; Data stays empty and Trophies sits under Statistics.
        /// </summary>
        static JObject Account(string name, int trophies) => new JObject
        {
            ["DeviceId"] = name, ["DisplayName"] = name, ["Data"] = new JObject(), ["Statistics"] = new JObject { ["Trophies"] = trophies }
        };

        static T Panel<T>() where T : UI_PanelBase => CanvasController.GetPanel<T>();

        [Fact]
        public void TheLeaderboardListsTheAccountsByTrophiesWithThePlayersRow()
        {
            using var game = WithOthers();
            game.Type("Game_Main.ShowLeaderboard");
            game.Run(1f);
            var board = Panel<UI_Menu_Leaderboard>();
            var rows = board.PlayerListParent.GetComponentsInChildren<LeaderboardItem>();
            // The list rows hold only the other accounts, at positions 1 and 3; position 2 goes to
            // the player's own row.
            Assert.Equal(new[] { "Rival", "Rookie" }, rows.Select(r => r.nameText.text));
            Assert.Equal(new[] { "1", "3" }, rows.Select(r => r.positionText.text));
            Assert.True(board.PlayerLeaderboardItem.gameObject.activeSelf);
            Assert.Equal("Tester", board.PlayerLeaderboardItem.nameText.text);
            Assert.Equal("2", board.PlayerLeaderboardItem.positionText.text);
        }

        [Fact]
        public void ALeaderboardOfOneScrollsToItsTop()
        {
            using var game = new Behind();
            game.Type("Game_Main.ShowLeaderboard");
            game.Run(1f);
            // In a Unity ScrollRect, a vertical normalized position of 1 is the top.
            Assert.Equal(1f, Panel<UI_Menu_Leaderboard>().ScrollRect.verticalNormalizedPosition);
        }

        [Fact]
        public void SelectNameStoresANewNameAndRefusesATakenOrShortOne()
        {
            using var game = WithOthers();
            game.Type("Game_Main.ShowSettings");
            game.Type("Menu_Settings.OpenChangeName");
            game.Run(0.5f);
            var select = Panel<UI_Menu_SelectName>();
            // Ab is expected to clear the message, while Tester, the current name, and Rival,
            // another account's name, both count as taken; the button stays usable after every
            // refusal.
            foreach (string refused in new[] { "Ab", "Tester", "Rival" })
            {
                game.Type("Menu_SelectName.SetName " + refused);
                game.Type("Menu_SelectName.CheckName");
                game.Run(0.5f);
                Assert.Equal(refused == "Ab" ? "" : "That name is already taken.", Regex.Replace(select.errorMessage.text, "<.*?>", ""));
                Assert.True(select.continueButton.interactable);
            }
            Assert.DoesNotContain("Invalid input parameters", game.Log.ToString());
            Assert.Equal("Tester", Behind.Player.playerName);
            game.Type("Menu_SelectName.SetName Newbie");
            // CheckName runs twice with time in between; the panel closing and the new name are
            // only asserted after the second.
            game.Type("Menu_SelectName.CheckName");
            game.Run(0.5f);
            game.Type("Menu_SelectName.CheckName");
            game.Run(0.5f);
            Assert.False(Behind.IsOpen("Menu_SelectName"));
            Assert.Equal("Newbie", Behind.Player.playerName);
            // The first property is the player's own account, since WithOthers added Rival and
            // Rookie after it and JObject keeps insertion order.
            Assert.Equal("Newbie", (string)((JProperty)game.Accounts().First).Value["DisplayName"]);
        }

        [Fact]
        public void EnoughXpOpensTheLevelUpPanelAndStoresTheNewLevel()
        {
            // 19 XP is one short of the 20 that the table in the last test maps to level 2.
            using var game = new Behind("XP", "19");
            Assert.Equal(1, Behind.Player.level);
            game.Type("Game_Main.ClickedLevel");
            Assert.Equal("Your level. Upgrade items to earn experience.", Panel<UI_Game_Main>().popupTextBox.bodyText.text);
            Assert.DoesNotContain("at UI_TextBox.Open", game.Log.ToString());
            game.Type("Game_Main.LevelUp");
            game.Run(1f);
            Assert.True(Behind.IsOpen("Menu_PlayerLevelUp"));
            Assert.Equal("2", Panel<UI_Menu_PlayerLevelUp>().newLevelText.text);
            // Levelling up takes the stored XP from 19 to 21.
            Assert.Equal("21", game.Stored("XP"));
            Assert.Equal("2", UnityEngine.Object.FindObjectOfType<LevelShower>().text.text);
        }

        [Fact]
        public void TheArenasShowWhichOnesTheTrophiesUnlock()
        {
            // With 1700 trophies the table in the last test gives arena 1, so the first two of
            // four arena images are unlocked and the last two locked.
            using var game = new Behind("THROPIES", "1700");
            game.Type("Game_Main.ShowArenas");
            game.Run(0.5f);
            var arenas = Panel<UI_Menu_Arenas>();
            var shown = arenas.grid.GetComponentsInChildren<UnityEngine.UI.Image>().Where(i => i.sprite != null).ToList();
            Assert.Equal(4, shown.Count);
            Assert.Equal(new[] { false, false, true, true }, shown.Select(i => i.material == arenas.areaLockedMaterial));
            // Arena 2 is still locked, so its two heroes are listed and the first shows with the
            // locked material.
            game.Type("Menu_Arenas.SelectArena 2");
            Assert.Equal(2, arenas.heroGrid.transform.childCount);
            Assert.Equal(GameData.GetInstance().allArenas[2].unlocksHeroes[0].icon, arenas.heroGrid.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite);
            Assert.Equal(arenas.heroLockedMaterial, arenas.heroGrid.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().material);
        }

        [Fact]
        public void ShareReachesItsStandIn()
        {
            using var game = new Behind();
            game.Type("Game_Main.Share");
            Assert.Contains("Sharing: Come and fight me!", game.Log.ToString());
        }

        [Fact]
        public void ResetDeviceStoresANewAccountAndQuitsToTheTutorial()
        {
            using var game = new Behind("GEMS", "500");
            // Counts quits before the reset, since start-up may already log some, so only the
            // reset's own quit is checked.
            int quits = Regex.Matches(game.Log.ToString(), "Application.Quit").Count;
            game.Type("Game_Main.ShowSettings");
            game.Type("Menu_Settings.ResetDevice");
            game.Run(1f);
            Assert.Equal(quits + 1, Regex.Matches(game.Log.ToString(), "Application.Quit").Count);
            // The 500 gems are replaced by 12 and the owned heroes are emptied.
            Assert.Equal("12", game.Stored("GEMS"));
            Assert.Equal("", game.Stored("OWNED_HEROES"));
            // Starts the game again so the new account goes to the tutorial.
            Behind.Start();
            game.Run(5f);
            Assert.True(Behind.Player.IsShowingTutorial);
            Assert.True(Behind.IsOpen("InGame_Main"));
        }

        [Fact]
        public void UnlockAllReportsWhatItGives()
        {
            using var game = new Behind("GOLD", "100", "GEMS", "5");
            int trophies = Behind.Player.trophies;
            game.Type("Game_Main.ShowSettings");
            game.Type("Menu_Settings.UnlockAll");
            string log = game.Log.ToString();
            // Worked numbers: 100 gold is topped up by 9900 to 10000, 5 gems by 995 to 1000, and
            // trophies by whatever brings them to 10000.
            Assert.Contains("resource Source Coins 9900 Game UnlockAll", log);
            Assert.Contains("resource Source Gems 995 Game UnlockAll", log);
            Assert.Contains("resource Source Trophies " + (10000 - trophies) + " Game UnlockAll", log);
        }

        [Fact]
        public void XpGivesTheLevelAndTrophiesTheArena()
        {
            using var game = new Behind();
            // Level boundaries: 19 XP is level 1, 20 is level 2, 2900 reaches 12, and more XP
            // stays at 12.
            foreach ((int exp, int level) in new[] { (0, 1), (19, 1), (20, 2), (2899, 11), (2900, 12), (99999, 12) })
            {
                Behind.Player.exp = exp;
                Assert.Equal(level, Behind.Player.level);
            }
            // Arena 0 lasts up to 1599 trophies and 1600 opens arena 1; 2100 already gives arena
            // 3.
            foreach ((int trophies, int arena) in new[] { (0, 0), (1599, 0), (1600, 1), (2100, 3) })
            {
                Behind.Player.trophies = trophies;
                Assert.Equal(arena, GameData.GetInstance().GetHighestUnlockedArenaLevel());
            }
        }
    }
}
