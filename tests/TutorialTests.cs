using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static readonly string Punch = "InputManager.SendShape LineH 90 swipe";

        static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Host.Program.FrameTime)
                StandIn.Step(Host.Program.FrameTime);
        }

        [Fact]
        public void NewPlayerGoesFromTheTutorialFightToAStartingHeroANameAndTheChestStep()
        {
            // A new player's start, with the pieces Behind starts a returning player with (Behind has no new-player start).
            string data = Path.Combine(Path.GetTempPath(), "game-tutorial-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
            TextWriter console = Console.Out;
            Console.SetOut(new StringWriter());
            try
            {
                StandIn.Reset();
                Host.Scenes.Register();
                SceneManager.LoadScene(0);
                Run(6f);
                foreach (string swipe in new[] { Punch, "InputManager.SendShape Side 90 swipe", "InputManager.SendShape LineV 90 swipe" }.Concat(Enumerable.Repeat(Punch, 30)))
                {
                    Host.Program.Execute(swipe);
                    Run(2f);
                }
                Host.Program.Execute("InGame_FightEnd.ClickedBackToMenu");
                for (int i = 0; i < 300 && !Behind.IsOpen("Game_Main"); i++)
                    StandIn.Step(Host.Program.FrameTime);
                Assert.True(StandIn.QuitRequested);
                Run(1f);

                // The level-up popup stacks the name window, whose hiding starts the hero choice.
                Assert.True(Behind.IsOpen("Menu_StartingHero"));
                Host.Program.Execute("Menu_StartingHero.HeroClicked 1");
                Host.Program.Execute("Menu_StartingHero.SelectChampion");
                Run(1f);
                Assert.Equal(0, UI_Game_Main.tutorialStep);
                Tutorial tutorial = BottomBar.ourInstance.mainTutorial;
                Assert.Same(UnityEngine.Object.FindObjectOfType<UI_Game_Main>().chest1TopbarRect, tutorial.infos[0].shaderInfos[0].tutorialImg.target);
                Host.Program.Execute("Menu_PlayerLevelUp.ClickedClose");
                Run(1f);
                Host.Program.Execute("Menu_SelectName.SetName Bobby");
                Host.Program.Execute("Menu_SelectName.CheckName");
                Run(1f);
                Host.Program.Execute("Menu_SelectName.CheckName");
                Run(1f);
                Assert.False(Behind.IsOpen("Menu_SelectName"));

                JObject account = (JObject)((JProperty)JObject.Parse(File.ReadAllText(Path.Combine(data, "playfab.json"))).First).Value;
                Assert.Equal("Bobby", (string)account["DisplayName"]);
                Assert.Equal("BlackWidow", (string)account["Data"]["OWNED_HEROES"]["Value"]);
                Assert.Equal("BlackWidow", (string)account["Data"]["SELECTED_HERO"]["Value"]);
            }
            finally
            {
                Console.SetOut(console);
                Directory.Delete(data, true);
            }
        }
    }
}
