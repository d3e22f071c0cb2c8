using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        // Where the game screen's tutorial points at a step.
        static RectTransform Target(int step) => BottomBar.ourInstance.mainTutorial.infos[step].shaderInfos[0].tutorialImg.target;
        static bool Lit(int step) => BottomBar.ourInstance.mainTutorial.infos[step].shaderInfos[0].tutorialImg.gameObject.activeSelf;

        [Fact]
        public void TheStartingHeroIsPreselectedAmongAllThreeAndSkippingSelectsTheOneGranted()
        {
            using var game = new Behind("OWNED_HEROES", "");
            var panel = FenleLio.UI.CanvasController.GetPanel<UI_Menu_StartingHero>();
            var preselected = new System.Collections.Generic.HashSet<int>();
            for (int i = 0; i < 40; i++)  // 40 openings leave one of three heroes unpreselected about once in four million
            {
                FenleLio.UI.CanvasController.OpenPanel(FenleLio.UI.Panels.Menu.StartingHero);
                preselected.Add(panel.characterOutline.FindIndex(o => o.activeSelf));
                game.Type("Menu_StartingHero.ConfirmSkipClicked");
                game.Run(0.5f);
                string reported = System.Text.RegularExpressions.Regex.Matches(game.Log.ToString(), @"InitialSelected:(\w+)").Last().Groups[1].Value;
                Assert.Equal(reported, game.Stored("SELECTED_HERO"));
                Assert.Contains(reported, game.Stored("OWNED_HEROES"));
            }
            Assert.Equal(3, preselected.Count);
        }

        [Fact]
        public void NewPlayerGoesThroughTheWholeTutorialToItsRewardPaidOnce()
        {
            using var game = Behind.NewPlayer();
            game.Run(3f);
            game.Fight(Behind.Punch, "InputManager.SendShape Side 90 swipe", "InputManager.SendShape LineV 90 swipe");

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

            UI_Game_Main main = Object.FindObjectOfType<UI_Game_Main>();
            Assert.Equal(0, UI_Game_Main.tutorialStep);
            Assert.Same(main.chest1TopbarRect, Target(0));
            Assert.Equal("Bobby", (string)((Newtonsoft.Json.Linq.JProperty)game.Accounts().First).Value["DisplayName"]);
            Assert.Equal("BlackWidow", game.Stored("OWNED_HEROES"));
            Assert.Equal("BlackWidow", game.Stored("SELECTED_HERO"));

            // The chest: start its timer, open it at once with the gems the tutorial gives, take its rewards.
            game.Type("ChestButton#0.ClickedChest");
            game.Run(1f);
            game.Type("Menu_ChestOptions.ClickedStartTimer");
            Assert.Equal(2, UI_Game_Main.tutorialStep);
            game.Type("Menu_ChestOptions.ClickedComplete");
            game.Run(2f);
            game.OpenAllRewards();
            Assert.Equal(3, UI_Game_Main.tutorialStep);
            Assert.Same(BottomBar.ourInstance.itemButton.transform, Target(3));
            // Only the open step's highlight shows; the closed chest steps' are off.
            Assert.True(Lit(3));
            Assert.False(Lit(0) || Lit(1) || Lit(2));

            // The items: pick the weapon, upgrade it, use it, back to the fight tab and the daily reward.
            game.Type("Game_BottomBar.ShowItems");
            game.Type("Item#0.Clicked");
            game.Type("Menu_Item.UpgradeButtonClicked");
            game.Type("Menu_Item.UpgradeOkClicked");
            game.Type("Menu_Item.UseClicked");
            Assert.Equal(Tutorial.TutorialStepEnum.GoToFightTab, UI_Game_Hero.tutorialId);
            game.Type("Game_BottomBar.ShowHome");
            game.Run(1f);
            game.Type("Menu_DailyReward.Reward1Clicked");
            game.Run(2f);
            Assert.Equal(4, UI_Game_Main.tutorialStep);
            Assert.Same(main.playButton.transform, Target(4));

            // The second fight; the game screen then points at Play again, also after a restart.
            game.Type("Game_Main.PlayGameClicked");
            game.Run(15f);
            game.Fight("InputManager.SendShape W 90 swipe", "InputManager.SendShape Z 90 swipe", "InputManager.SendShape Bag 90 swipe");
            game.Restart();
            Assert.Equal(5, UI_Game_Main.tutorialStep);
            Assert.Same(Object.FindObjectOfType<UI_Game_Main>().playButton.transform, Target(5));

            // The third fight, with its emoji; closing the last step pays the reward, once.
            game.Type("Game_Main.PlayGameClicked");
            game.Run(15f);
            game.Type("EmojiSelector.ClickedEmoji 0");
            game.Fight();
            int gold = Behind.Player.softCurrency, gems = Behind.Player.hardCurrency;
            game.Type("Tutorial.TutorialClosed");
            game.Run(1f);
            Assert.Equal(gold + GameData.TutorialGoldReward, Behind.Player.softCurrency);
            Assert.Equal(gems + GameData.TutorialGemReward, Behind.Player.hardCurrency);
            game.Restart();
            Assert.False(Behind.Player.IsShowingTutorial);
            Assert.Equal((gold + GameData.TutorialGoldReward).ToString(), game.Stored("GOLD"));
            Assert.Equal((gems + GameData.TutorialGemReward).ToString(), game.Stored("GEMS"));
            Assert.Equal(gold + GameData.TutorialGoldReward, Behind.Player.softCurrency);
        }
    }
}
