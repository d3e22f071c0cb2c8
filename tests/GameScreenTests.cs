/*
 * Checks the main game screen through Behind. It covers bottom bar and settings navigation, mute
 * flags that survive Restart, music started and stopped by name, the like reward flag, the
 * live-version prompt and text lookup by id. Most tests type button handlers and then run a
 * fraction of a second so panel changes settle before checking them.
 */
using System.Globalization;
using FenleLio.Audio;
using FenleLio.TextLocalization;
using FenleLio.UI;
using Xunit;

namespace Tests
{
    public class GameScreenTests
    {
        [Fact]
        public void TheGameScreenRunsBehindTheCheck()
        {
            using var game = new Behind();
            game.Run(10f);
            // After ten simulated seconds the bottom bar must still be open and no exception
            // logged.
            Assert.True(Behind.IsOpen("Game_BottomBar"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void TheBottomBarSwitchesThePanels()
        {
            using var game = new Behind();
            // Each bottom bar button replaces the shown panel. Items opens the hero panel with its
            // showItems flag set instead of opening a separate panel.
            game.Type("Game_BottomBar.ShowShop");
            Assert.True(Behind.IsOpen("Game_Shop"));
            Assert.False(Behind.IsOpen("Game_Main"));
            game.Type("Game_BottomBar.ShowHeroes");
            Assert.True(Behind.IsOpen("Game_Hero"));
            Assert.False(Behind.IsOpen("Game_Shop"));
            game.Type("Game_BottomBar.ShowItems");
            Assert.True(UI_Game_Hero.showItems);
            game.Type("Game_BottomBar.ShowHome");
            // Returning home needs a short run before Game_Main counts as open again.
            game.Run(0.5f);
            Assert.True(Behind.IsOpen("Game_Main"));
            Assert.False(Behind.IsOpen("Game_Hero"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void ReturningGoesBackThroughTheStack()
        {
            using var game = new Behind();
            game.Type("Game_Main.ShowSettings");
            // Opening the name panel hides settings but remembers it, so each close walks one step
            // back: from name to settings, then from settings to Game_Main.
            game.Type("Menu_Settings.OpenChangeName");
            game.Run(0.5f);
            Assert.True(Behind.IsOpen("Menu_SelectName"));
            Assert.False(Behind.IsOpen("Menu_Settings"));
            game.Type("Menu_SelectName.ClickedClose");
            game.Run(0.5f);
            Assert.True(Behind.IsOpen("Menu_Settings"));
            game.Type("Menu_Settings.ClickedClose");
            game.Run(0.5f);
            Assert.False(Behind.IsOpen("Menu_Settings"));
            Assert.True(Behind.IsOpen("Game_Main"));
        }

        [Fact]
        public void MutedMusicAndSoundStayMutedAfterARestart()
        {
            using var game = new Behind();
            game.Type("Game_Main.ShowSettings");
            game.Type("Menu_Settings.ToggleMusic");
            game.Type("Menu_Settings.ToggleSFX");
            // Restart reloads from stored values, so the mute flags must have been written, not
            // only set in memory.
            game.Restart();
            Assert.True(SoundManager.MusicMuted);
            Assert.True(SoundManager.SoundMuted);
        }

        // The music track of that name that is playing, if any.
        static AudioSourceController Music(string name) => System.Linq.Enumerable.FirstOrDefault(
            UnityEngine.Object.FindObjectsOfType<AudioSourceController>(), a => a.audioDataBasic.clipName == name && a.audioSrc.isPlaying);

        [Fact]
        public void MusicStopsOnlyByItsOwnNameAndStaysInHandAfterAnUnknownTrack()
        {
            using var game = new Behind();
            // Music1 starts with a lastPlayedId of 0.
            Assert.Equal(0, System.Linq.Enumerable.First(SoundManager.Instance.music, m => m.clipName == "Music1").lastPlayedId);
            // Stopping a track of another name must leave Music1 playing.
            SoundManager.StopMusic("CombatMusic");
            game.Run(1f);
            Assert.NotNull(Music("Music1"));
            // An unknown name must not lose the current track's controller, because the mute
            // toggle afterwards still has to stop Music1.
            SoundManager.PlayMusic("NoSuchTrack");
            game.Type("Game_Main.ShowSettings");
            game.Type("Menu_Settings.ToggleMusic");
            game.Run(1f);
            Assert.Null(Music("Music1"));
        }

        [Fact]
        public void AnUnreadableLikeFlagCountsAsLikedOnEveryTap()
        {
            // The flag is seeded with a value it cannot read, which counts as already liked, so
            // neither of the two taps opens a reward.
            using var game = new Behind("HAS_LIKED_FACEBOOK", "");
            game.Type("Game_Main.ShowSettings");
            game.Type("Menu_Settings.OpenCCFaceBook");
            game.Type("Menu_Settings.OpenCCFaceBook");
            game.Run(1f);
            Assert.False(Behind.IsOpen("Menu_RewardOpen"));
        }

        [Fact]
        public void ANewerLiveVersionAsksForAnUpdate()
        {
            using var game = new Behind();
            Assert.False(Behind.IsOpen("Menu_UpdateNeeded"));
            // 1.10 is newer than 1.2, also on a device whose numbers take a decimal comma.
            GameData.GetInstance().LiveVersion = "1.10";
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The current culture is switched to one with a decimal comma and put back in finally,
            // so later tests keep the old culture even if a step throws.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                game.Type("Game_BottomBar.ShowShop");
                game.Type("Game_BottomBar.ShowHome");
                game.Run(0.5f);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // The prompt is expected once the screen has gone back to home.
            Assert.True(Behind.IsOpen("Menu_UpdateNeeded"));
        }

        [Fact]
        public void TextsComeFromTheTableByIdAndAnUnknownIdShowsItself()
        {
            using var game = new Behind();
            // The stage name shows its looked-up text, not its id.
            Assert.Equal("Angkor", CanvasController.GetPanel<UI_Game_Main>().stageNameText.text);
            // An unknown id comes back unchanged and logs the miss.
            Assert.Equal("No_Such_Id", Localizer.GetString("No_Such_Id"));
            Assert.Contains("Could not find localizer id: No_Such_Id", game.Log.ToString());
        }
    }
}
