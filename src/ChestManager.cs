/*
 * Keeps the player's three timed chest slots and a separate free chest, turns won matches into new
 * chests, and opens chests through the reward panel. A won game fills the first free slot,
 * StartChestCountdown sets when a chest becomes openable, and OpenChest shows the panel, then
 * empties the slot or resets the free chest's timer. Most changes raise ChestsUpdated and save
 * through the PlayerData that Awake fetches, so Awake must run before other members are used.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using FenleLio.Singletons;
using FenleLio.UI;
using FenleLio;

public class ChestManager : SingletonCreate<ChestManager>
{
    public List<ChestReward> ChestRewards = new List<ChestReward>();
    public Dictionary<ChestType, GameObject> UiChestObjects { get; private set; }
    public Dictionary<ChestType, GameObject> RewardChestObjects { get; private set; }

    [SerializeField]
    private List<GameObjectAndChestType> _rewardChests = new List<GameObjectAndChestType>();
    [SerializeField]
    private List<GameObjectAndChestType> _uiChests = new List<GameObjectAndChestType>();
    /// <summary>
    /// The three slots start as None-type containers; opening or removing a chest puts a fresh
    /// ChestContainer in its place.
    /// </summary>
    [NonSerialized]
    public ChestContainer[] Chests = { new ChestContainer(ChestType.None), new ChestContainer(ChestType.None), new ChestContainer(ChestType.None) };
    [NonSerialized]
    public ChestContainer FreeChest = new ChestContainer();
    public ChestType LastRewardedChest { get; private set; }

    private System.Action _onChestOpened;
    private PlayerData _playerData;
    private UI_Game_Main gameMain;

    public static readonly List<ChestType> InitialChests = new List<ChestType>
    {
        ChestType.Bronze,
        ChestType.Bronze,
        ChestType.GoldDaily,
        ChestType.Magic,
        ChestType.Silver,
    };

    /// <summary>
    /// The serialized lists become lookup dictionaries; a chest type listed twice in either list
    /// makes Dictionary.Add throw ArgumentException and stops Awake.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        FreeChest.ChestType = ChestType.WoodFree;

        _playerData = GameData.GetInstance().playerData;

        RewardChestObjects = new Dictionary<ChestType, GameObject>();
        foreach (var item in _rewardChests)
        {
            RewardChestObjects.Add(item.Type, item.Object);
        }

        UiChestObjects = new Dictionary<ChestType, GameObject>();
        foreach (var item in _uiChests)
        {
            UiChestObjects.Add(item.Type, item.Object);
        }
    }

    /// <summary>
    /// Returns an empty list for a None chest or for a type with no ChestRewards entry. A level
    /// below 1 is replaced on the container itself by the highest unlocked arena chest level, and
    /// if several entries share a type the first one wins.
    /// </summary>
    public List<BaseReward> GetChestRewards(ChestContainer chest)
    {
        if (chest.ChestType == ChestType.None)
            return new List<BaseReward>();

        if (chest.ChestLevel < 1)
        {
            chest.ChestLevel = GameData.GetInstance().GetHighestUnlockedArenaChestLevel();
        }

        var reward = ChestRewards.FirstOrDefault(c => c.Type == chest.ChestType);

        if (reward == null)
        {
            Debug.LogError("Chest reward list is null, returning empty list instead");
            return new List<BaseReward>(0);
        }

        return reward.GetRewards(chest.ChestLevel);
    }

    public void OpenChest(ChestContainer chest, System.Action onOpen = null, System.Action OnReturn = null)
    {
        if (chest.ChestType == ChestType.None)
            return;
        // OnReturn is kept until ReturnFromOpenChest runs it once; a later call here replaces any
        // callback not yet run.
        _onChestOpened = OnReturn;
        FenleLio.UI.CanvasController.OpenPanel(FenleLio.UI.Panels.Menu.RewardOpen, new UI_Menu_RewardOpen.RewardOpenPanelSetup(chest, null), onOpen);

        // Free chest timing with a 4-hour duration: ready time 10:00 and now 15:00 gives 14:00 <
        // 15:00, so ready time becomes 15:00; with now at 12:00, 14:00 is not earlier, so ready
        // time becomes 16:00.
        if (chest.Equals(FreeChest))
        {
            var freeChestDuration = TimeSpan.FromSeconds(PlayFabHandler.instance.balancing.GetChestDuration(ChestType.WoodFree));
            var currentTime = GameManager.Instance.GetServerTime();
            if (FreeChest.ReadyToOpenTime + freeChestDuration < currentTime)
            {
                FreeChest.ReadyToOpenTime = currentTime;
            }
            else
            {
                FreeChest.ReadyToOpenTime = currentTime + freeChestDuration;
            }
        }
        else if (Chests.Contains(chest))
        {
            // Contains tells whether the chest sits in a slot; the loop then replaces the slot
            // holding this exact instance with an empty container.
            for (int i = 0; i < Chests.Length; i++)
            {
                if (!ReferenceEquals(Chests[i], chest))
                    continue;

                Chests[i] = new ChestContainer();

                break;
            }
        }


        GameEventsManager.ChestsUpdated(this);
        _playerData.SaveChests();
    }

    /// <summary>
    /// Only shows a chest of this type with optional preset rewards; no slot changes and nothing is
    /// saved.
    /// </summary>
    public void OpenChest(ChestType type, List<BaseReward> rewards = null)
    {
        if (type == ChestType.None)
            return;

        FenleLio.UI.CanvasController.OpenPanel(FenleLio.UI.Panels.Menu.RewardOpen, new UI_Menu_RewardOpen.RewardOpenPanelSetup(new ChestContainer(type), rewards));
    }

    /// <summary>
    /// If no slot holds this exact instance, nothing changes, but the update event and the save
    /// still run.
    /// </summary>
    public void RemoveChest(ChestContainer chestInformation)
    {
        for (int i = 0; i < Chests.Length; i++)
        {
            if (!ReferenceEquals(Chests[i], chestInformation))
                continue;

            Chests[i] = new ChestContainer();

            break;
        }

        GameEventsManager.ChestsUpdated(this);
        _playerData.SaveChests();
    }

    public void ReturnFromOpenChest()
    {
        if (_onChestOpened != null)
        {
            System.Action onChestOpened = _onChestOpened;
            _onChestOpened = null;
            onChestOpened();
        }

        // At tutorial step 2, shows the tutorial hand, points the next step at the bottom bar's
        // item button and sets DoItemTutorial to 1 in PlayerPrefs.
        if (GameData.GetInstance().playerData.IsShowingTutorial)
        {
            if (UI_Game_Main.tutorialStep == 2)
            {
                BottomBar.ourInstance.mainTutorial.gameObject.SetActive(true);
                BottomBar.ourInstance.mainTutorial.GetComponent<Tutorial>().handObject.SetActive(true);

                gameMain = CanvasController.GetPanel<UI_Game_Main>();
                gameMain.UpdateTutorialStep(BottomBar.ourInstance.itemButton.GetComponent<RectTransform>());

                BottomBar.ourInstance.mainTutorial.handObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(306, -818);

                BottomBar.UpdateIcons();

                PlayerPrefs.SetInt("DoItemTutorial", 1);

            }
        }
    }

    /// <summary>
    /// Ready time is server time plus the balancing duration for the chest's type, so the countdown
    /// follows server time.
    /// </summary>
    public void StartChestCountdown(ChestContainer chest)
    {
        chest.ReadyToOpenTime = GameManager.Instance.GetServerTime() + TimeSpan.FromSeconds(PlayFabHandler.instance.balancing.GetChestDuration(chest.ChestType));
        GameEventsManager.ChestsUpdated(this);

        _playerData.SaveChests();
    }

    protected void OnDisable()
    {
        GameEventsManager.EventSubscription.UnSubscribeGameOver(OnGameOver);
    }

    /// <summary>
    /// Subscribed with First priority on enable and removed on disable, so won games grant chests
    /// only while this component is enabled.
    /// </summary>
    protected void OnEnable()
    {
        GameEventsManager.EventSubscription.SubscribeGameOver(OnGameOver, EventPriority.First);
    }

    /// <summary>
    /// Reuses the container already in the slot when there is one, resetting its ready time to
    /// DateTime.MinValue and setting its level and type. ChestRewardCount adds the type at 0 the
    /// first time, so the first award of a type leaves it at 1.
    /// </summary>
    private void GiveNewRewardChest(ChestType chestType, int index)
    {
        if (index >= Chests.Length)
            throw new UnityException("Too many chests given, no room for more!");

        LastRewardedChest = chestType;
        var emptyslot = Chests.Length > index && Chests[index] != null ? Chests[index] : new ChestContainer();
        emptyslot.ReadyToOpenTime = DateTime.MinValue;
        emptyslot.ChestLevel = GameData.GetInstance().GetHighestUnlockedArenaChestLevel();
        emptyslot.ChestType = chestType;
        Chests[index] = emptyslot;
        
        if (!PseudoRandom.ChestRewardCount.ContainsKey(emptyslot.ChestType))
        {
            PseudoRandom.ChestRewardCount.Add(emptyslot.ChestType, 0);
        }
        PseudoRandom.ChestRewardCount[emptyslot.ChestType]++;

        GameData.TimeOfLastChest.value = GameManager.Instance.GetServerTime();
        GameEventsManager.ChestsUpdated(this);
        _playerData.SaveChests();
    }

    /// <summary>
    /// Lost games give nothing; a slot number of -1 means no free slot, and LastRewardedChest then
    /// becomes None so it never names a chest from an earlier win.
    /// </summary>
    private void OnGameOver(object sender, GameStateEvent gameStateEvent)
    {
        if (!gameStateEvent.MatchWon)
            return;

        var slotNumber = SwipeUtilities.Chests.GetFreeChestSlot();

        if (slotNumber != -1)
        {
            GiveNewRewardChest(SwipeUtilities.Chests.GetNextChestType(), slotNumber);
        }
        else
        {
            LastRewardedChest = ChestType.None;
        }
    }

    public static void SaveChests()
    {
        Instance._playerData.SaveChests();
    }

    /// <summary>
    /// Saves the new time without raising ChestsUpdated, unlike StartChestCountdown.
    /// </summary>
    public void SetChestTime(ChestContainer chestContainer, DateTime time)
    {
        chestContainer.ReadyToOpenTime = time;
        _playerData.SaveChests();
    }

}
