/*
 * Drives the play flow end to end through Behind: pressing Play, matchmaking over Photon, falling
 * back to a fight against the computer, and the rewards stored after the win. Other tests close or
 * pause matchmaking and check what stops, and press Play with the connectivity check stopped.
 * Assertions read the shared log, stored player data and which panels are open.
 */
using System.Collections.Generic;
using System.Linq;
using FenleLio.Audio;
using FenleLio.TextLocalization;
using FenleLio.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        [Fact]
        public void PlayFindsNoOpponentOnPhotonFightsTheComputerToAWinAndReturns()
        {
            using var game = new Behind();
            // This player saw today's special deal (the shop's popup) already.
            PlayerPrefs.SetInt("lastTimeSeenHalloween", (int)(GameManager.Instance.GetServerTime() - new System.DateTime(1970, 1, 1)).TotalHours);
            int trophies = Behind.Player.trophies;
            game.Type("Game_Main.PlayGameClicked");
            Assert.True(Behind.IsOpen("Menu_Matchmaking"));
            Assert.Contains(Behind.Player.GetSelectedHeroEquipment().equipedItems, i => i.type == ItemTemplate.ItemType.Weapon);
            game.Run(15f);
            string log = game.Log.ToString();
            Assert.Contains("Photon: random join", log);
            Assert.Contains("Photon: created and joined room", log);
            // The local game must start after the last room was left; if no room-left line exists,
            // LastIndexOf gives -1 and the check only needs the start line to be present.
            Assert.True(log.IndexOf("LOCAL GAME STARTED") > log.LastIndexOf("Photon: left room"));
            Assert.True(GameData.GetInstance().Singleplayer);

            // Punches whenever the computer attacks: the hit breaks its attack.
            for (int i = 0; i < 3000 && !Behind.IsOpen("InGame_FightEnd"); i++)
                if (InGameManager.instance.Players[1].isAttacking) game.Type(Behind.Punch);
                else game.Run(Host.Program.FrameTime);
            Assert.Equal(GameStatusEnum.Victory, InGameManager.instance.GameStatus);
            game.Run(2f);
            // The win must raise trophies, and the stored THROPIES value must match the new
            // in-memory count.
            Assert.True(Behind.Player.trophies > trophies);
            Assert.Equal(Behind.Player.trophies.ToString(), game.Stored("THROPIES"));
            Assert.NotEqual("0", game.Stored("XP"));
            Assert.NotEqual(0, (int)JObject.Parse(game.Stored("CHESTS"))["Chests"][0]["Type"]);
            // After one fight the stored daily challenge must show exactly one match won.
            Assert.Equal(1, (int)JObject.Parse(game.Stored("DAILY_CHALLENGE"))["matchesWon"]);

            game.Type("InGame_FightEnd.ClickedBackToMenu");
            game.Run(4f);
            Assert.True(Behind.IsOpen("Game_Main"));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ChestButton>(), c => c.isChest && c.Index == 0);
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void ClosingMatchmakingStopsTheSearch()
        {
            using var game = new Behind();
            game.Type("Game_Main.PlayGameClicked");
            game.Run(1f);
            game.Type("Menu_Matchmaking.ClickedClose");
            // Log length at the moment of closing, so the later checks only see text written after
            // it.
            int closed = game.Log.ToString().Length;
            game.Run(15f);
            string after = game.Log.ToString().Substring(closed);
            Assert.True(Behind.IsOpen("Game_Main"));
            Assert.False(Behind.IsOpen("Menu_Matchmaking"));
            Assert.DoesNotContain("Photon: random join", after);
            Assert.DoesNotContain("InGameScene", after);
            // Closing must also leave Photon disconnected, not just stop the random join.
            Assert.False(PhotonNetwork.connected);
        }

        [Fact]
        public void APauseStopsTheSearchSoundAndAFoundOpponentStaysShown()
        {
            using var game = new Behind();
            // True while a sound with the SearchingForOponent clip is playing; checked before and
            // after the pause.
            bool Searching() => SoundManager.Instance.playingSounds.Exists(s => s.audioData.clipName == "SearchingForOponent" && s.audioSrc.isPlaying);
            game.Type("Game_Main.PlayGameClicked");
            game.Run(1f);
            Assert.True(Searching());
            game.Type("Menu_Matchmaking.OnApplicationPause true");
            game.Run(0.5f);
            Assert.True(Behind.IsOpen("Game_Main"));
            Assert.False(Searching());

            game.Type("Game_Main.PlayGameClicked");
            UI_Menu_Matchmaking panel = CanvasController.GetPanel<UI_Menu_Matchmaking>();
            var shown = new List<string>();
            // Records the searching text each frame for up to 900 frames, stopping once the panel
            // reference compares equal to null.
            for (int i = 0; i < 900 && panel != null; i++)
            {
                game.Run(Host.Program.FrameTime);
                shown.Add(panel.SearchingText.text);
            }
            string found = Localizer.GetString("Menu_MatchMaking_FoundOpponent"), starting = Localizer.GetString("Menu_MatchMaking_Starting");
            Assert.Contains(found, shown);
            // Once the found-opponent text appears, every later text must be it or the starting
            // text, so the panel never falls back to searching.
            Assert.All(shown.SkipWhile(t => t != found), t => Assert.Contains(t, new[] { found, starting }));
        }

        [Fact]
        public void WithoutInternetPlayShowsTheAlert()
        {
            using var game = new Behind();
            // With the connectivity check stopped, Play opens the alert at once, before any time
            // runs.
            ConnectivityCheck.Stop();
            game.Type("Game_Main.PlayGameClicked");
            Assert.True(Behind.IsOpen("Alert_Generic"));
            Assert.False(Behind.IsOpen("Menu_Matchmaking"));
            // Its button closes it.
            CanvasController.GetPanel<UI_Alert_Generic>().okButton.onClick.Invoke();
            game.Run(0.5f);
            Assert.False(Behind.IsOpen("Alert_Generic"));
        }
    }
}
