/*
 * Holds one configurable prize type and grants it when DoReward runs. A silver chest goes straight
 * to ChestManager to be opened as a chest. Every other type first opens the reward-open panel and
 * fetches it. It then builds a CustomReward whose main reward is gold, gems or a random item of a
 * given drop rate, and hands it to that panel to display.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardObject : ScriptableObject
{
    public enum RewardType
    {
        Gold25,
        Gold50,
        CommonItems20,
        SilverChest,
        UncommonItems5,
        Gems5,
        EpicItem,
    }


    public RewardType type;
    public Image image;

    public void DoReward()
    {
        // The silver chest returns here, so this method opens no panel of its own and builds no
        // CustomReward; ChestManager.OpenChest opens the reward panel with the chest instead.
        if (type == RewardType.SilverChest) //for some reason the UI is a bit weird for small rewards, we can just give the user what they should get
        {
            ChestManager.Instance.OpenChest(new ChestContainer(ChestType.Silver));
            return;
        }

        // The panel must be opened before GetPanel so the lookup finds it, and AddCustomReward at
        // the end depends on that same instance.
        FenleLio.UI.CanvasController.OpenPanel(FenleLio.UI.Panels.Menu.RewardOpen, null, true, false);
        UI_Menu_RewardOpen openRewardPanel = FenleLio.UI.CanvasController.GetPanel<UI_Menu_RewardOpen>();


        CustomReward customReward = new CustomReward();

        switch (type)
        {

            case RewardType.Gold25:
                customReward.mainReward = new GoldReward() { Amount = 25 };
                break;
            case RewardType.Gold50:
                customReward.mainReward = new GoldReward() { Amount = 50 };
                break;
            case RewardType.CommonItems20:
                customReward.mainReward = new ItemReward()
                {
                    Item = GameData.GetInstance().GetRandomItemTemplateAnyType(ItemTemplate.ItemDropRate.Common),
                    Amount = 20
                };
                break;
            case RewardType.SilverChest:
                return;
            case RewardType.UncommonItems5:
                customReward.mainReward = new ItemReward()
                {
                    Item = GameData.GetInstance().GetRandomItemTemplateAnyType(ItemTemplate.ItemDropRate.Rare),
                    Amount = 5
                };
                break;
            case RewardType.Gems5:
                customReward.mainReward = new GemReward() { Amount = 5 };
                break;
            case RewardType.EpicItem:
                customReward.mainReward = new ItemReward()
                {
                    Item = GameData.GetInstance().GetRandomItemTemplateAnyType(ItemTemplate.ItemDropRate.Legendary),
                    Amount = 1
                };
                break;
            // Any enum value not listed logs its number and name and returns, leaving the opened
            // panel without a reward.
            default:
                Debug.LogError("invalid type in scriptable object RewardObject: " + (int)type + "" + type);
                return;
        }

        openRewardPanel.AddCustomReward(customReward);
    }

}
