/*
 * Checks the hero and item screens through Behind, with stored values seeded as comma lists or
 * JSON. It covers selecting and buying heroes, comparing, equipping and upgrading an item,
 * claiming a progression chest once, and ItemTemplate's upgrade costs. Most cases seed Completed
 * so that no progression chest is waiting. Results are read back from the stored strings, so each
 * action must write them, not only change the live player.
 */
using FenleLio.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HeroTests
    {
        // Heroes whose mission chests are all claimed, so the hero screen shows no chest graphic.
        const string Completed = "{\"heroes\":[{\"heroId\":\"JackieChan\",\"highestClaimed\":3},{\"heroId\":\"BlackWidow\",\"highestClaimed\":3}]}";

        [Fact]
        public void PressingAnOwnedHeroSelectsItAcrossARestart()
        {
            // Two heroes are owned as a comma list, and template #2 is BlackWidow.
            using var game = new Behind("OWNED_HEROES", "JackieChan,BlackWidow", "HERO_PROGRESSION", Completed);
            game.Type("Game_BottomBar.ShowHeroes");
            game.Type("HeroTemplate#2.Clicked");
            game.Run(1f);
            Assert.Equal("BlackWidow", game.Stored("SELECTED_HERO"));
            game.Restart();
            // After Restart the player loads the stored SELECTED_HERO.
            Assert.Equal("BlackWidow", Behind.Player.GetSelectedHero().Id);
            game.Type("Game_BottomBar.ShowHeroes");
            game.Type("Game_Hero.ClickedHeroInfo");
            Assert.True(Behind.IsOpen("Menu_Hero"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void BuyingAHeroTakesItsPriceAndTooLittleGoldShowsTheAlert()
        {
            // Ten gold is too little for BlackWidow, so the purchase shows the alert and
            // OWNED_HEROES keeps only JackieChan.
            using var game = new Behind("GOLD", "10", "HERO_PROGRESSION", Completed);
            game.Type("Game_BottomBar.ShowHeroes");
            game.Type("HeroTemplate#2.Clicked");
            Assert.True(Behind.IsOpen("Menu_BuyHero"));
            game.Type("Menu_BuyHero.ClickedPurchase");
            Assert.True(Behind.IsOpen("Alert_Generic"));
            Assert.Equal("JackieChan", game.Stored("OWNED_HEROES"));

            int cost = PlayFabHandler.instance.balancing.genericInfo.GetPurchaseCost("BlackWidow");
            // With exactly the cost plus 10, a taken purchase must leave 10 gold.
            Behind.Player.softCurrency = cost + 10;
            // Returning closes the alert back to the buy panel before the purchase is tried again.
            game.Type("CanvasController.ReturnToPreviousPanel");
            game.Type("Menu_BuyHero.ClickedPurchase");
            game.Run(1f);
            // The bought hero is appended to the list and becomes the selected one.
            Assert.Equal("JackieChan,BlackWidow", game.Stored("OWNED_HEROES"));
            Assert.Equal("10", game.Stored("GOLD"));
            Assert.Equal("BlackWidow", game.Stored("SELECTED_HERO"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void AnItemComparesEquipsAndUpgradesUntilTheGoldRunsOut()
        {
            // INVENTORY holds an id and two numbers per item, and EQUIPMENT starts with the hero
            // followed by its slots, with BambooStickItem in the first.
            using var game = new Behind("GOLD", "20", "HERO_PROGRESSION", Completed,
                "INVENTORY", "UziItem,1,5,BambooStickItem,1,0", "EQUIPMENT", "JackieChan,BambooStickItem,,");
            game.Type("Game_BottomBar.ShowItems");
            game.Type("Item#1.Clicked");
            var item = CanvasController.GetPanel<UI_Menu_Item>();
            ItemTemplate uzi = GameData.GetInstance().GetItem("UziItem"), bamboo = GameData.GetInstance().GetItem("BambooStickItem");
            // The compare text is the attack gain over the equipped BambooStickItem, in bold.
            Assert.Equal("<b>+" + (uzi.GetAttackValue() - bamboo.GetAttackValue()) + "</b>", item.modifiers[0].compareText.text);

            game.Type("Menu_Item.UseClicked");
            game.Run(1f);
            Assert.Equal("JackieChan,UziItem,,", game.Stored("EQUIPMENT"));
            var hero = CanvasController.GetPanel<UI_Game_Hero>();
            // Strength on the hero panel is the hero's base attack plus the equipped item's
            // attack.
            Assert.Equal("<b>" + (Behind.Player.GetSelectedHero().baseAttack + uzi.GetAttackValue()) + "</b>", hero.strengthAmount.text);

            game.Type("Item#1.Clicked");
            game.Type("Menu_Item.UpgradeButtonClicked");
            game.Run(1f);
            // One upgrade moves UziItem from 1,5 to 2,4 and gold from 20 to 5, so 15 gold was
            // spent.
            Assert.Equal("UziItem,2,4,BambooStickItem,1,0", game.Stored("INVENTORY"));
            Assert.Equal("5", game.Stored("GOLD"));

            // Five gold is not enough for the next upgrade, so the alert opens and the level stays
            // at 2.
            game.Type("Menu_Item.UpgradeButtonClicked");
            Assert.True(Behind.IsOpen("Alert_Generic"));
            Assert.Equal(2, uzi.level);
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void AWonProgressionStarGrantsTheHeroChestOnce()
        {
            // Three wins out of four battles make the first progression star claimable.
            using var game = new Behind("HERO_PROGRESSION", "{\"heroes\":[{\"heroId\":\"JackieChan\",\"playedBattles\":4,\"wonBattles\":3}]}");
            // the chest's image, as the scene gives it; three wins of three make it claimable, not darkened
            var chestImage = new GameObject("chest").AddComponent<UnityEngine.UI.Image>();
            CanvasController.GetPanel<UI_Game_Hero>().imagesToDarkenWhenUnclickable.Add(chestImage);
            game.Type("Game_BottomBar.ShowHeroes");
            // White means the chest image was not darkened, so the chest counts as claimable.
            Assert.Equal(Color.white, chestImage.color);
            game.Type("Game_Hero.ClickedClaimProgressionButton");
            Assert.True(Behind.IsOpen("Menu_RewardOpen"));
            game.OpenAllRewards();
            string gold = game.Stored("GOLD"), inventory = game.Stored("INVENTORY");
            Assert.True(int.Parse(gold) > 100);
            Assert.NotEmpty(inventory);
            // After the first grant highestClaimed is 1, and the second click below must grant
            // nothing.
            Assert.Contains("\"highestClaimed\":1", game.Stored("HERO_PROGRESSION"));

            game.Type("Game_Hero.ClickedClaimProgressionButton");
            game.Run(1f);
            Assert.False(Behind.IsOpen("Menu_RewardOpen"));
            // Gold and inventory are compared as a pair against their values after the first
            // claim.
            Assert.Equal((gold, inventory), (game.Stored("GOLD"), game.Stored("INVENTORY")));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }

        [Fact]
        public void UpgradesCostMoreCardsAndGoldByLevelAndRarity()
        {
            var item = ScriptableObject.CreateInstance<ItemTemplate>();
            // A fresh template costs 2 cards and 5 gold, and a Legendary one 1 card and 15 gold.
            // At level 3 the Legendary costs 2 cards and 150 gold, so gold grows with both level
            // and rarity.
            Assert.Equal((2, 5), (item.GetStackUpgradeCost(), item.GetUpgradeCost()));
            item.DropRate = ItemTemplate.ItemDropRate.Legendary;
            Assert.Equal((1, 15), (item.GetStackUpgradeCost(), item.GetUpgradeCost()));
            item.level = 3;
            Assert.Equal((2, 150), (item.GetStackUpgradeCost(), item.GetUpgradeCost()));
        }
    }
}
