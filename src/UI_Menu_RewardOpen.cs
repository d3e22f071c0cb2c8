/*
 * Runs a reward panel that spawns a clickable chest and hands out its rewards one at a time.
 * SetupPanel passes the setup data to AddChest, which picks the reward list, drops Ignore entries,
 * and builds rows of up to three placement slots. Each click opens the chest, and ShowNextReward
 * takes the front of the list, grants it, and flies its graphic to the next slot. Custom rewards
 * added after opening skip the chest and are shown centred, one per click. OnDisable destroys
 * everything the panel spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenleLio.Audio;
using FenleLio.Singletons;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu_RewardOpen : UI_PanelBase
{
    /// <summary>
    /// Carries the chest and an optional reward list into SetupPanel; a null list becomes empty,
    /// which makes AddChest generate the rewards itself.
    /// </summary>
    public class RewardOpenPanelSetup : PanelSetupBase
    {
        public ChestContainer _chestInformation;

        public List<BaseReward> _rewards;

        public RewardOpenPanelSetup(ChestContainer chestInformation, List<BaseReward> rewards = null)
        {
            _rewards = rewards ?? new List<BaseReward>();
            _chestInformation = chestInformation;
        }
    }

    /// <summary>
    /// Each of these lists holds spawned objects that OnDisable destroys and clears.
    /// </summary>
    private readonly List<RewardItem> _rewardGraphicObjects = new List<RewardItem>();
    private readonly List<GameObject> _placementGroups = new List<GameObject>();
    private readonly List<GameObject> _placementObjects = new List<GameObject>();
    
    private readonly bool _showingReward;
    private ChestController _controller;
    private GameObject _currentChest;
    private ChestContainer _currentChestInformation;
    private bool _hasOpenedChest;
    /// <summary>
    /// Set once when the list is filled and never lowered as rewards are shown, so ShowReward can
    /// subtract the remaining count from it to find the current slot.
    /// </summary>
    private int _totalRewards;
    /// <summary>
    /// Rewards not yet shown; the front entry is removed each time one is displayed.
    /// </summary>
    private List<BaseReward> rewards;
    /// <summary>
    /// The template row, which is the parent of the slot prefab; rows are cloned from it into its
    /// own parent.
    /// </summary>
    private GameObject _horizontalPlacementGroup => PlacementPrefab.transform.parent.gameObject;
    private int _numberOfRewardRows;
    private bool _showCustomRewards;


    public Transform chestPosition;

    public RewardItem rewardItem;
    public GameObject PlacementPrefab;
    public RectTransform PlacementLocalRectTransform;
    public float animationSpeed = 0.5f;
    readonly Vector2 animateVia = new Vector2(0, 500);
    
    /// <summary>
    /// Triggers the coin and gem effect on the main game panel if it exists, then tells the chest
    /// manager the panel has closed.
    /// </summary>
    public override void OnHideComplete()
    {
        var InGame = CanvasController.GetPanel<UI_Game_Main>();
        if (InGame != null) InGame.DoCoinAndGemEffect();
        SingletonCreate<ChestManager>.Instance.ReturnFromOpenChest();
    }

    /// <summary>
    /// Starts each showing with the chest closed, so the first click runs the full open path again.
    /// </summary>
    public override void OnShowStarted()
    {
        _hasOpenedChest = false;
    }

    public override void OnShowComplete()
    {
        // A frame later, as at the end of the panel's show animation: callers add a custom reward
        // just after OpenPanel.
        Invoke(nameof(ShowRewards), 0f);
    }

    /// <summary>
    /// With zero rewards it returns to the previous panel; otherwise it shows the first custom
    /// reward only when AddCustomReward has set the flag.
    /// </summary>
    private void ShowRewards()
    {
        if (_totalRewards == 0)
        {
            CanvasController.ReturnToPreviousPanel();
            Debug.LogError("No rewards to add from chest!");
        }
        else if (_showCustomRewards)
        {
            _showCustomRewards = false;
            ShowNextCustomReward();
        }
    }

    public override void SetupPanel(PanelSetupBase panelData)
    {
        var data = panelData as RewardOpenPanelSetup;
        if (data == null)
        {
            return;
        }
        AddChest(data._chestInformation, data._rewards);
    }

    /// <summary>
    /// Destroys the chest and every clone, so the panel starts empty the next time it is set up.
    /// </summary>
    protected void OnDisable()
    {
        if (_currentChest != null)
        {
            Destroy(_currentChest);
        }
        _rewardGraphicObjects.DestroyAndRemoveEntries();
        _placementObjects.DestroyAndRemoveEntries();
        _placementGroups.DestroyAndRemoveEntries();
    }
    /// <summary>
    /// Hides the templates so only their active clones appear in the layout.
    /// </summary>
    protected void OnEnable()
    {
        _horizontalPlacementGroup.SetActive(false);
        PlacementPrefab.SetActive(false);
    }

    /// <summary>
    /// The chest prefab is picked by chest type and gets a Button at runtime, so clicks go to
    /// ClickedOpenChest.
    /// </summary>
    private void AddChest(ChestContainer chest, List<BaseReward> templateRewards)
    {
        _currentChestInformation = chest;
        _currentChest = Instantiate(SingletonCreate<ChestManager>.Instance.RewardChestObjects[chest.ChestType], chestPosition);
        _currentChest.GetComponent<RectTransform>().ResetVal();
        _currentChest.GetComponent<Image>().enabled = true;   
        _controller = _currentChest.GetComponent<ChestController>();

        //make clickable
        var button = _currentChest.AddComponent<Button>();
        button.onClick.AddListener(ClickedOpenChest);
        button.transition = Selectable.Transition.None;


        //if we don't have any rewards
        //generate rewards
        if (templateRewards == null || templateRewards.Count == 0)
        {
            if (GameData.GetInstance().playerData.IsShowingTutorial)
            {
                rewards = new List<BaseReward>();
                //Item
                ItemTemplate itemTemplate = null;
                // Draws again until the template is anything other than the excluded plasma gun.
                do
                {
                    itemTemplate = GameData.GetInstance().GetRandomItemTemplate(ItemTemplate.ItemDropRate.Common, ItemTemplate.ItemType.Weapon);
                } while (itemTemplate.Id == "PlasmaGunItem");
                // Grants one more than the stack upgrade cost.
                ItemReward item = new ItemReward() { Item = itemTemplate, Amount = itemTemplate.GetStackUpgradeCost() + 1 };

                //Gold
                int gold = item.Item.GetUpgradeCost() + UnityEngine.Random.Range(0, 8);
                GoldReward goldReward = new GoldReward() { Amount = gold };

                rewards.Add(item);
                rewards.Add(goldReward);
            }
            else rewards = SingletonCreate<ChestManager>.Instance.GetChestRewards(chest);
            
        }
        else rewards = templateRewards;
        //make sure there isn't anything in this collection that isn't valid
        rewards = rewards.Where(r => r.Type != RewardType.Ignore).ToList();
        // The count is taken after Ignore entries are removed, so slots are made only for rewards
        // that will be shown.
        _totalRewards = rewards.Count;

        // Rows hold three slots each. For example, 7 rewards give 3 rows, filled 3, 3 and 1 by the
        // Min below.
        _numberOfRewardRows = Mathf.CeilToInt((float)_totalRewards / 3);
        for (int currentRowValue = 0; currentRowValue < _numberOfRewardRows; currentRowValue++)
        {
            var group = Instantiate(_horizontalPlacementGroup, _horizontalPlacementGroup.transform.parent);
            group.SetActive(true);
            _placementGroups.Add(group);
            int rewardsForGrouping = Mathf.Min(_totalRewards - (currentRowValue * 3), 3);
            for (int i = 0; i < rewardsForGrouping; i++)
            {
                var placement = Instantiate(PlacementPrefab, group.transform);
                placement.SetActive(true);
                _placementObjects.Add(placement);
            }
        }
    }

    /// <summary>
    /// Replaces the reward list with the caller's own list object and adds the main reward to it,
    /// so the main reward is shown last. ShowRewards picks these up through the flag.
    /// </summary>
    public void AddCustomReward(CustomReward rewardInfo)
    {
        rewards = rewardInfo.rewards;
        if (rewards == null)
        {
            rewards = new List<BaseReward>();
        }
        rewards.Add(rewardInfo.mainReward);
        _totalRewards = rewards.Count;

        _showCustomRewards = true;
    }

    /// <summary>
    /// Each custom reward's graphic calls this when clicked. It shows the next one, or leaves the
    /// panel once the list is empty.
    /// </summary>
    public void CustomRewardDone()
    {
        if (rewards.Count > 0)
        {
            ShowNextCustomReward();
        }
        else
        {
            CanvasController.ReturnToPreviousPanel();
        }
    }
    
    private void ShowNextCustomReward()
    {
        if (rewards.Count > 0)
        {
            //give reward
            ShowCustomReward(rewards[0]);
            rewards.RemoveAt(0);
            BottomBar.UpdateIcons();
        }
    }

    /// <summary>
    /// The first click sets ShowNextReward as the chest's animation callback, opens the chest and
    /// logs the ad count. Later clicks reopen it while rewards remain, then close the panel.
    /// </summary>
    public void ClickedOpenChest()
    {
        if (!_hasOpenedChest)
        {
            _hasOpenedChest = true;
            SoundManager.PlaySingleFire("OpenChest");
            _controller.OnAnimationInvokeDynamic = ShowNextReward;
            _controller.Open();
            GameAnalyticsManager.AdCountToOpenChest(_currentChestInformation.ChestType.ToString(), _currentChestInformation.AdWatchCount);
        }
        else if (rewards.Count > 0)
        {
            _controller.Open();
        }
        else
        {
            CanvasController.ReturnToPreviousPanel();
        }
        BottomBar.UpdateIcons();
    }

    /// <summary>
    /// Shows and removes one reward per chest animation callback; it does nothing once the list is
    /// empty.
    /// </summary>
    private void ShowNextReward()
    {
        if (_showingReward == false && rewards.Count > 0)
        {
            //give reward
            ShowReward(rewards[0]);
            rewards.RemoveAt(0);
        }
    }

    private void Remove()
    {
    }

    /// <summary>
    /// Grants the reward and shows it scaled up at a fixed spot, not in a slot. The graphic's
    /// button moves the sequence on.
    /// </summary>
    private void ShowCustomReward(BaseReward reward)
    {
        reward.GiveReward();
        var uiReward = Instantiate(rewardItem.gameObject, new Vector3(0, 0.01f, 0), Quaternion.identity, rewardItem.transform.parent);
        uiReward.SetActive(true);
        iTween.ScaleTo(uiReward, iTween.Hash("x", 2f, "y", 2f, "time", 0.25f, "easeType", iTween.EaseType.easeOutBack));
        var button = uiReward.AddComponent<Button>();
        button.onClick.AddListener(CustomRewardDone);
        button.transition = Selectable.Transition.None;

        RewardItem rewardGraphic = uiReward.GetComponent<RewardItem>();
        _rewardGraphicObjects.Add(rewardGraphic);
        switch (reward.Type)
        {
            case RewardType.Item:
                ItemTemplate item = ((ItemReward)reward).Item;

                rewardGraphic.Show(item, reward.Amount);
                // Progress is the stack fraction toward the next upgrade, capped at 1. For
                // example, stackCount 2, amount 3 and cost 4 give init 0.5, final min(1, 1.25) =
                // 1, and the full flag is true.
                float finalPercentage = Mathf.Min(1, item.IsMaxUpgraded() ? 1 : (item.stackCount + (float)reward.Amount)/ item.GetStackUpgradeCost());
                float initPercentage = Mathf.Min(1, item.IsMaxUpgraded() ? 1 : item.stackCount / (float)item.GetStackUpgradeCost());
                rewardGraphic.AnimateItemProgress(initPercentage, finalPercentage, finalPercentage >= 1, true);

                // Tagged as new when no owned item has the same Id.
                if (!GameData.GetInstance().playerData.ownedItems.Contains(r => r.Id == item.Id))
                {
                    rewardGraphic.AddNewTag();
                }
                break;
            case RewardType.Gem:
                rewardGraphic.Show(reward.Amount, false);
                break;
            case RewardType.Gold:
                rewardGraphic.Show(reward.Amount, true);
                break;
        }
    }

    /// <summary>
    /// Grants the reward before drawing it. It is called before the reward leaves the list, so the
    /// remaining count still includes it.
    /// </summary>
    private void ShowReward(BaseReward reward)
    {
        reward.GiveReward();
        var rewardGraphic = Instantiate(rewardItem.gameObject, rewardItem.transform.parent).GetComponent<RewardItem>();
        rewardGraphic.gameObject.SetActive(true);
        _rewardGraphicObjects.Add(rewardGraphic);
        switch (reward.Type)
        {
            case RewardType.Item:
                ItemTemplate item = ((ItemReward)reward).Item;
                rewardGraphic.Show(item, reward.Amount);
                float finalPercentage = Mathf.Min(1, item.IsMaxUpgraded() ? 1 : (item.stackCount + (float)reward.Amount) / item.GetStackUpgradeCost());
                float initPercentage = Mathf.Min(1, item.IsMaxUpgraded() ? 1 : item.stackCount / (float)item.GetStackUpgradeCost());
                rewardGraphic.AnimateItemProgress(initPercentage, finalPercentage, finalPercentage >= 1, true);
                if (!GameData.GetInstance().playerData.ownedItems.Contains(r => r.Id == item.Id))
                {
                    rewardGraphic.AddNewTag();
                }
                break;
            case RewardType.Gem:
                rewardGraphic.Show(reward.Amount, false);
                break;
            case RewardType.Gold:
                rewardGraphic.Show(reward.Amount, true);
                break;
            case RewardType.Hero:
                Hero unitFound = ((HeroReward)reward).Hero;
                rewardGraphic.Show(unitFound);
                break;
            // Other types are already granted and spawned, but are not moved to a slot.
            default:
                return;
        }
        // For example, with 5 total and 5 remaining the slot is 0, and with 5 total and 1
        // remaining it is 4. An index beyond the slots AddChest built throws.
        int nextReward = _totalRewards - rewards.Count;
        if (nextReward >= _placementObjects.Count)
        {
            throw new UnityException("Positioning reward outside of placement group bounds!");
        }
        var startPosition = _placementObjects[nextReward];

        var newPosition = startPosition.transform.position;
        Vector2 localPosition = PlacementLocalRectTransform.InverseTransformPoint(newPosition);
        // The graphic first moves to the fixed via point at half speed, then to the slot position
        // in the placement rect's local space.
        rewardGraphic.AnimateTo(animateVia, animationSpeed/2, () =>
        {
            rewardGraphic.AnimateTo(localPosition, animationSpeed, null, 0.5f);
        },0, true);
	}
}
