using System.Linq;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static readonly string Punch = "InputManager.SendShape LineH 90 swipe";

        [Fact]
        public void NewPlayerGoesFromTheTutorialFightToANameAStartingHeroAndTheChestStep()
        {
            using var game = Behind.NewPlayer();
            game.Run(3f);
            foreach (string swipe in new[] { Punch, "InputManager.SendShape Side 90 swipe", "InputManager.SendShape LineV 90 swipe" }.Concat(Enumerable.Repeat(Punch, 30)))
            {
                game.Type(swipe);
                game.Run(2f);
            }
            game.Type("Menu_Reward.ClickedClose");
            game.Type("InGame_FightEnd.ClickedBackToMenu");
            game.ReachGameScreen();

            // The name comes first, under the level-up popup; the hero choice follows it.
            Assert.True(Behind.IsOpen("Menu_SelectName"));
            Assert.True(Behind.IsOpen("Menu_PlayerLevelUp"));
            game.Type("Menu_PlayerLevelUp.ClickedClose");
            game.Type("Menu_SelectName.SetName Bobby");
            game.Type("Menu_SelectName.CheckName");
            game.Run(1f);
            game.Type("Menu_SelectName.CheckName");
            game.Run(1f);
            Assert.False(Behind.IsOpen("Menu_SelectName"));
            Assert.True(Behind.IsOpen("Menu_StartingHero"));
            game.Type("Menu_StartingHero.HeroClicked 1");
            game.Type("Menu_StartingHero.SelectChampion");
            game.Run(1f);

            Assert.Equal(0, UI_Game_Main.tutorialStep);
            Tutorial tutorial = BottomBar.ourInstance.mainTutorial;
            Assert.Same(UnityEngine.Object.FindObjectOfType<UI_Game_Main>().chest1TopbarRect, tutorial.infos[0].shaderInfos[0].tutorialImg.target);
            Assert.Equal("Bobby", (string)((Newtonsoft.Json.Linq.JProperty)game.Accounts().First).Value["DisplayName"]);
            Assert.Equal("BlackWidow", game.Stored("OWNED_HEROES"));
            Assert.Equal("BlackWidow", game.Stored("SELECTED_HERO"));
        }
    }
}
