/*
 * Runs a match in the InGame scene. Start sets up both fighters (Players[0] this device's player,
 * Players[1] the opponent: the computer in a local game, the other device's player online) and
 * opens the fight-begin panel, which starts the fight. InputManager turns gestures into attacks and
 * blocks put on the TimeLine; each event runs on its frame through RunEvent and Attack, which deal
 * damage and rage and resolve blocks and stuns. Online, the device whose fighter is hit judges the
 * hit and sends the outcome. In a local game the computer attacks and blocks by itself, gentler in
 * the first matches. The first three matches teach gestures (and the emoji) step by step; while a
 * gesture is taught only that one is let through.
 * When a fighter's health is gone the match ends: trophies, XP and the played battle (with the
 * daily challenge) are recorded, GameEventsManager.GameOver is raised (a win gets a chest) and the
 * fight-end panel opens.
 */
using System.Collections.Generic;
using FenleLio.UI;
using UnityEngine;

public class InGameManager : MonoBehaviour
{
    public static InGameManager instance;

    public List<Player> Players = new List<Player>();
    public Tutorial tutorial;
    public Stage stage;
    public List<string> computerNames = new List<string> { "Rookie", "Brawler", "Striker", "Shadow", "Viper", "Tiger" };
    public int winXp = 20;
    public int lossXp = 8;

    [System.NonSerialized] public GameStatusEnum GameStatus = GameStatusEnum.Starting;
    [System.NonSerialized] public List<string> DoneLoadingPlayers = new List<string>();

    private const string ComputerId = "AI";
    // Per attack id (AnimationEventEnum value): damage factor and frames from the gesture to the hit.
    private static readonly float[] damageScale = { 1f, 1.5f, 2.5f, 2.5f, 4f, 4f, 4f, 4f, 4f, 4f, 4f };
    private static readonly int[] windupFrames = { 0, 6, 10, 10, 12, 12, 12, 12, 12, 12, 12 };
    // The tutorial steps of the first, second and third match, and the gesture each one asks for.
    private static readonly string[][] tutorialMatches = { new[] { "lightPunch", "lightKick", "blockAttack" }, new[] { "specialAttack1", "specialAttack2", "rageAttack" }, new[] { "Emoji" } };
    private static readonly Dictionary<string, Symbol.SymbolType> stepSymbols = new Dictionary<string, Symbol.SymbolType>
    {
        { "lightPunch", Symbol.SymbolType.LineH }, { "lightKick", Symbol.SymbolType.Side }, { "blockAttack", Symbol.SymbolType.LineV },
        { "specialAttack1", Symbol.SymbolType.W }, { "specialAttack2", Symbol.SymbolType.Z }, { "rageAttack", Symbol.SymbolType.Bag }
    };

    private string[] _tutorialSteps = new string[0];
    private int _tutorialStep;
    private bool _tutorialStarted;
    private float _computerTimer = 2f;
    private bool _computerSawAttack;

    private string CurrentStep
    {
        get { return _tutorialStep < _tutorialSteps.Length ? _tutorialSteps[_tutorialStep] : null; }
    }

    private void Awake()
    {
        instance = this;
        // Fighters are the scene's Player objects under this one; a scene without them gets plain ones.
        if (Players.Count == 0) { Players.AddRange(GetComponentsInChildren<Player>(true)); }
        while (Players.Count < 2)
        {
            Player fighter = new GameObject("Player" + (Players.Count + 1)).AddComponent<Player>();
            fighter.transform.SetParent(transform);
            Players.Add(fighter);
        }
    }

    private void Start()
    {
        // The in-game panel holds the fighters' bars; its texts and icons are filled once both are set up.
        UI_InGame_Main mainPanel = CanvasController.GetPanel<UI_InGame_Main>();
        for (int i = 0; mainPanel != null && i < Players.Count; i++)
        {
            if (i < mainPanel.playerHpBars.Length) { Players[i].hpBar = mainPanel.playerHpBars[i]; }
            if (i < mainPanel.playerRageBars.Length) { Players[i].rageBarObj = mainPanel.playerRageBars[i]; }
        }

        GameData data = GameData.GetInstance();
        PlayerData playerData = data.playerData;
        // The first tutorial match comes straight from the preloader, before any hero is owned.
        if (playerData.IsShowingTutorial && playerData.boughtHeroes.Count == 0)
        {
            playerData.IsInFirstTutorialFight = true;
            data.Singleplayer = true;
            data.easyAIDueToFirstMatches = true;
        }

        Hero hero = playerData.GetSelectedHero();
        Players[0].Setup(hero, null, playerData.playerName, playerData.level, playerData.trophies);
        Players[0].SetStats(new Vector3(hero.baseHp, hero.baseDefence, hero.baseAttack), data.GetEquipment(hero).equipedItems);

        if (data.Singleplayer) { SetupComputer(data, playerData); }
        else { SetupOnlineOpponent(data.otherPlayerDataString); }

        for (int i = 0; mainPanel != null && i < Players.Count; i++)
        {
            if (i < mainPanel.playerNames.Length) { mainPanel.playerNames[i].text = Players[i].playerName; }
            if (i < mainPanel.playerTrophyText.Length) { mainPanel.playerTrophyText[i].text = Players[i].trophies; }
            if (i < mainPanel.playerHeroIcons.Length && Players[i].GetHero() != null) { mainPanel.playerHeroIcons[i].sprite = Players[i].GetHero().icon; }
        }

        CanvasController.OpenPanel(Panels.InGame.FightBegin);
    }

    // A computer opponent near the player's level and trophies, with a hero of an unlocked arena
    // and random items; weaker in the first matches.
    private void SetupComputer(GameData data, PlayerData playerData)
    {
        bool easy = data.easyAIDueToFirstMatches;
        int arena = Mathf.Clamp(playerData.SuggestedLevel, 0, data.allArenas.Count - 1);
        List<Hero> heroes = new List<Hero>();
        for (int i = 0; i <= arena; i++) { heroes.AddRange(data.allArenas[i].unlocksHeroes); }
        if (heroes.Count == 0) { heroes.AddRange(data.allHeroes); }

        int level = Mathf.Max(1, playerData.level + (easy ? -1 : Random.Range(-1, 2)));
        List<ItemTemplate> items = new List<ItemTemplate>();
        foreach (ItemTemplate.ItemType type in new[] { ItemTemplate.ItemType.Weapon, ItemTemplate.ItemType.Helmet, ItemTemplate.ItemType.Other })
        {
            if (easy && Random.value < 0.5f) { continue; }
            ItemTemplate item = data.GetRandomItemTemplate(Random.value < 0.15f * arena ? ItemTemplate.ItemDropRate.Rare : ItemTemplate.ItemDropRate.Common, type);
            if (item == null) { continue; }
            item = Instantiate(item);
            item.level = Mathf.Max(1, level / 2);
            items.Add(item);
        }

        int trophies = Mathf.Max(0, playerData.trophies + (easy ? Random.Range(-100, 0) : Random.Range(-50, 51)));
        Players[1].Setup(heroes[Random.Range(0, heroes.Count)], items, computerNames[Random.Range(0, computerNames.Count)], level, trophies);
        Players[1].SetStats(PlayFabHandler.instance.balancing.GetPlayerStats(level), Players[1].GetHero().GetUsedItems());
    }

    // aInfo as GameData.GetCharacterInfo gives it: name, hero id, trophies, level, then item id and
    // level pairs.
    private void SetupOnlineOpponent(string[] aInfo)
    {
        GameData data = GameData.GetInstance();
        List<ItemTemplate> items = new List<ItemTemplate>();
        for (int i = 4; i + 1 < aInfo.Length; i += 2)
        {
            ItemTemplate item = data.GetItem(aInfo[i]);
            if (item == null) { continue; }
            item = Instantiate(item);
            item.level = int.Parse(aInfo[i + 1]);
            items.Add(item);
        }

        int level = int.Parse(aInfo[3]);
        Players[1].Setup(data.GetHero(aInfo[1]), items, aInfo[0], level, int.Parse(aInfo[2]));
        Players[1].SetStats(PlayFabHandler.instance.balancing.GetPlayerStats(level), Players[1].GetHero().GetUsedItems());
    }

    private void Update()
    {
        if (GameStatus != GameStatusEnum.InProgress) { return; }
        // The first three matches teach their gestures even once the menu tutorial has ended.
        StartTutorial();
        if (GameData.GetInstance().Singleplayer) { UpdateComputer(); }
    }

    // The computer may block once per attack of the player, and attacks on a timer: its rage attack
    // when its rage is full, else a random one. While a gesture is taught it only attacks to be blocked.
    private void UpdateComputer()
    {
        bool easy = GameData.GetInstance().easyAIDueToFirstMatches || GameData.GetInstance().playerData.IsShowingTutorial;
        string step = CurrentStep;
        if (Players[0].isAttacking && !_computerSawAttack)
        {
            _computerSawAttack = true;
            if (step == null && Random.value < (easy ? 0.15f : 0.35f)) { AddBlockToTimeline(NetworkType.Enemy); }
        }
        else if (!Players[0].isAttacking)
        {
            _computerSawAttack = false;
        }

        if (step != null && stepSymbols.ContainsKey(step) && step != "blockAttack") { return; }
        _computerTimer -= Time.deltaTime;
        if (_computerTimer > 0f) { return; }
        _computerTimer = easy ? Random.Range(2.5f, 4f) : Random.Range(1.2f, 2.5f);

        Player computer = Players[1];
        if (step == "blockAttack") { AddAttackToTimeline(NetworkType.Enemy, (int)AnimationEventEnum.Attack2, false); }
        else if (computer.rageBarObj.Rage >= 100f && AddAttackToTimeline(NetworkType.Enemy, computer.GetAttackIDFromEquipedItem(), false)) { computer.rageBarObj.SetRage(0f); }
        else { AddAttackToTimeline(NetworkType.Enemy, Random.Range(0, 4), false); }
    }

    private Player GetPlayer(NetworkType aType)
    {
        return Players[aType == NetworkType.Player ? 0 : 1];
    }

    private static string OwnerId(NetworkType aType)
    {
        return aType == NetworkType.Player ? PhotonNetwork.player.UserId : ComputerId;
    }

    public bool AddAttackToTimeline(NetworkType aType, int aAttack, bool aIsPerfect)
    {
        Player attacker = GetPlayer(aType);
        if (GameStatus != GameStatusEnum.InProgress || attacker.isAttacking || attacker.IsStunned()) { return false; }

        int frame = TimeLine.GlobalFrameNumber + windupFrames[aAttack];
        if (aType == NetworkType.Enemy && GameData.GetInstance().easyAIDueToFirstMatches) { frame += 4; }
        if (aType == NetworkType.Player && TimeLine.instance.CheckIfAttackQueuedAfterFrame(frame + 1)) { return false; }

        attacker.StartAttack(aAttack);
        TimeLine.instance.AddEvent(frame, new FrameEvent { AnimationEvent = (AnimationEventEnum)aAttack, PlayerOwner = OwnerId(aType), wasPerfect = aIsPerfect });
        return true;
    }

    public bool AddBlockToTimeline(NetworkType aType)
    {
        Player blocker = GetPlayer(aType);
        if (GameStatus != GameStatusEnum.InProgress || blocker.isAttacking || blocker.IsStunned() || blocker.GetBlockingCooldownNormalized() > 0f) { return false; }
        if (aType == NetworkType.Player && TimeLine.instance.CheckIfAttackQueuedAfterFrame(TimeLine.GlobalFrameNumber + 1)) { return false; }

        TimeLine.instance.AddEvent(TimeLine.GlobalFrameNumber, new FrameEvent { AnimationEvent = AnimationEventEnum.Block, PlayerOwner = OwnerId(aType) });
        return true;
    }

    // Runs one timeline event on its frame. An online attack both devices did not agree on is dropped.
    public void RunEvent(FrameEvent aEvent)
    {
        NetworkType type = aEvent.PlayerOwner == PhotonNetwork.player.UserId ? NetworkType.Player : NetworkType.Enemy;
        if (aEvent.AnimationEvent == AnimationEventEnum.Block) { GetPlayer(type).StartBlock(); }
        else if (aEvent.Player1Validated || GameData.GetInstance().Singleplayer) { Attack(type, (int)aEvent.AnimationEvent, aEvent.wasPerfect); }
        else { GetPlayer(type).AbortAnimation(); }
    }

    // Takes a fighter's attacks that are still waiting on the timeline off it.
    public void DropQueuedAttacks(Player aPlayer)
    {
        if (TimeLine.instance == null) { return; }
        bool mine = aPlayer == Players[0];
        string myId = PhotonNetwork.player.UserId;
        for (int i = 0; i < TimeLine.instance.Frames.Length; i++)
        {
            TimeLine.instance.Frames[i].Event.RemoveAll(e => e.AnimationEvent != AnimationEventEnum.Block && (e.PlayerOwner == myId) == mine);
        }
    }

    public void Attack(NetworkType aType, int aAttack, bool aWasPerfect)
    {
        Player attacker = GetPlayer(aType);
        Player defender = GetPlayer(aType == NetworkType.Player ? NetworkType.Enemy : NetworkType.Player);
        if (GameStatus != GameStatusEnum.InProgress || attacker.IsStunned()) { return; }

        if (!attacker.isAttacking) { attacker.StartAttack(aAttack); }
        attacker.Hit();
        bool online = !GameData.GetInstance().Singleplayer;
        if (online && defender == Players[1]) { return; }

        if (defender.IsBlocking())
        {
            defender.ShowBlock();
            attacker.Stunned(aAttack);
            if (online) { NetworkConnection.instance.SendIsStunToOtherPlayer(aAttack, Players[0].Health, Players[1].Health); }
            return;
        }

        int damage = Mathf.Max(1, Mathf.RoundToInt(attacker.AttackPower * damageScale[aAttack] * (aWasPerfect ? 1.5f : 1f) * 100f / (100f + Mathf.Max(0f, defender.Defence))));
        if (defender == Players[0] && GameData.GetInstance().playerData.IsInFirstTutorialFight)
        {
            damage = Mathf.Min(damage, Mathf.Max(0, (int)defender.Health - 1));
        }

        // A hit breaks the attack the defender was winding up.
        if (defender.isAttacking)
        {
            if (online) { NetworkConnection.instance.SendSmalStunToOtherPlayer(PhotonNetwork.player.ID); }
            else { defender.Stunned(0); }
        }

        defender.TakeDamage(damage);
        attacker.AddRage(10f);
        defender.AddRage(15f);
        if (stage != null) { stage.AddShake(damageScale[aAttack], 0.3f); }
        if (online)
        {
            NetworkConnection.instance.SendTakeDamageOtherPlayer(damage.ToString(), Players[0].Health, Players[1].Health, Players[0].rageBarObj.Rage, Players[1].rageBarObj.Rage);
        }

        if (defender.Health <= 0f) { EndGame(defender == Players[1]); }
    }

    // Online, the device whose fighter is knocked out sends this to the other one, which has won.
    public void LostMessageRecived()
    {
        EndGame(true);
    }

    private void EndGame(bool aWon)
    {
        if (GameStatus != GameStatusEnum.InProgress) { return; }
        GameStatus = aWon ? GameStatusEnum.Victory : GameStatusEnum.Defeat;
        InGameSceneManager.GameActive = false;
        if (!aWon && !GameData.GetInstance().Singleplayer) { NetworkConnection.instance.SendWinMessage(); }

        Players[0].EndMatch(aWon);
        Players[1].EndMatch(!aWon);
        if (EmojiSelector.Instance != null)
        {
            if (aWon) { EmojiSelector.Instance.EnableEnemyEmojiSad(); }
            else { EmojiSelector.Instance.EnableEnemyEmojiHappy(); }
        }

        PlayerData playerData = GameData.GetInstance().playerData;
        PlayFabHandler.instance.balancing.progression.AddMatch(Players[0].GetHero().Id, aWon);

        int trophyChange = EloRating.UpdateScores(playerData.trophies, int.Parse(Players[1].trophies), aWon) - playerData.trophies;
        if (trophyChange > 0) { GameAnalyticsManager.TrophiesAcquired(trophyChange, "Match"); }
        else if (trophyChange < 0) { GameAnalyticsManager.TrophiesSpent(-trophyChange, "Match"); }
        playerData.trophies += trophyChange;
        PlayFabHandler.instance.SetDataFor(PlayFabHandler.UserDataEnum.IS_INGAME, "0", true, false);

        int xp = Mathf.RoundToInt((aWon ? winXp : lossXp) * PlayFabHandler.instance.balancing.GetXPBoost(Mathf.Max(0, playerData.currentAdBoost)));
        playerData.exp += xp;
        GameAnalyticsManager.ExpAcquired(xp, "Match");

        playerData.IsInFirstTutorialFight = false;
        GameEventsManager.GameOver(aWon, this);
        Invoke(nameof(ShowFightEnd), 2f);
    }

    private void ShowFightEnd()
    {
        CanvasController.OpenPanel(Panels.InGame.FightEnd);
    }

    public void StartTutorial()
    {
        if (_tutorialStarted) { return; }
        _tutorialStarted = true;
        int played = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();
        _tutorialSteps = played < tutorialMatches.Length ? tutorialMatches[played] : new string[0];
        _tutorialStep = 0;
        ShowTutorialStep();
    }

    private void ShowTutorialStep()
    {
        string step = CurrentStep;
        if (step == null) { return; }
        if (step == "rageAttack") { Players[0].rageBarObj.SetRage(100f); }
        tutorial.ShowTutorial(step);
    }

    private void NextTutorialStep()
    {
        tutorial.TutorialClosed();
        Time.timeScale = 1f;
        _tutorialStep++;
        Invoke(nameof(ShowTutorialStep), 1.5f);
    }

    public bool AllowAttack(Symbol.SymbolType aSymbol, string aGestureType)
    {
        if (aSymbol == Symbol.SymbolType.Bag && Players[0].rageBarObj.Rage < 100f) { return false; }
        string step = CurrentStep;
        return step == null || !stepSymbols.ContainsKey(step) || stepSymbols[step] == aSymbol;
    }

    public void TutorialDone(Symbol.SymbolType aSymbol, string aGestureType)
    {
        string step = CurrentStep;
        if (step != null && stepSymbols.ContainsKey(step) && stepSymbols[step] == aSymbol) { NextTutorialStep(); }
    }

    public bool IsEmojiTutorial()
    {
        return CurrentStep == "Emoji";
    }

    // UI_Game_Main shows the closing tutorial once the third match has been played after this.
    public void EmojiTutorialDone()
    {
        PlayerPrefs.SetInt("SeenFinalTutorial", 1);
        NextTutorialStep();
    }

    // The computer answers the player's emoji: sad when it is behind, happy otherwise.
    public void UsedEmoji(int aEmoji)
    {
        if (!IsEmojiTutorial() && EmojiSelector.Instance != null)
        {
            EmojiSelector.Instance.Invoke(Players[1].Health < Players[0].Health ? "EnableEnemyEmojiSad" : "EnableEnemyEmojiHappy", 2f);
        }
    }
}
