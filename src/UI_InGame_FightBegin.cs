/*
 * Runs the pre-fight screen. On each show it fills both fighters' portraits, names, trophies,
 * equipped item slots and summed stats, then drives a per-frame sequence until the match starts.
 * OnShowStarted resets the timers and calls UpdateHeroes. Update then activates the PreWindow
 * animator. In multiplayer it holds everything while InGameManager lists at most one player done
 * loading, repeating DoneLoading for Players[0] and keeping both fighters hidden. Past that gate,
 * both fighters appear and play their intros after two seconds, and the countdown closes the
 * panel, stamps startMatchTime and sets GameStatus to InProgress.
 */
using UnityEngine;
using FenleLio.UI;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using FenleLio.TextLocalization;

public class UI_InGame_FightBegin : UI_PanelBase
{
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup( string data )
        {
            this.data = data;
        }
    }

    public Animator PreWindow;

    public Image TopHeroFrame, BotHeroFrame;

    /// <summary>
    /// The slot lists are indexed by an item's type cast to int, so each list needs an entry for
    /// every type value an equipped item can have. Top lists show Players[0], Bot lists show
    /// Players[1].
    /// </summary>
    public List<Image> TopFrames = new List<Image>(), TopIcons = new List<Image>(), TopRarity = new List<Image>();
    public List<TextMeshProUGUI> TopItemLevel = new List<TextMeshProUGUI>(), TopItemStats = new List<TextMeshProUGUI>();

    public List<Image> BotFrames = new List<Image>(), BotIcons = new List<Image>(), BotRarity = new List<Image>();
    public List<TextMeshProUGUI> BotItemLevel = new List<TextMeshProUGUI>(), BotItemStats = new List<TextMeshProUGUI>();

    /// <summary>
    /// Indexed by an item's DropRate cast to int, so it needs one sprite per DropRate value in use.
    /// </summary>
    public List<Sprite> itemRaritys = new List<Sprite>();

    public TextMeshProUGUI TopHeroTrophies, BotHeroTrophies;

    public TextMeshProUGUI TopPlayerNames, BotPlayerNames;

    /// <summary>
    /// Passed to GetFit for both player names, so the local name and the opponent's name are fitted
    /// to the same limit.
    /// </summary>
    public int longestPlayerName = 15;

    // Use this for initialization
    public override void SetupPanel( PanelSetupBase panelData )
    {
        // Only the type is checked; a wrong setup object is logged and the panel still continues.
        PanelSetup _panelData = panelData as PanelSetup;
        if ( _panelData == null )
        {
            Debug.LogError( "Trying to setup panel with incorrect PanelSetup" );
        }
    }


    /// <summary>
    /// Counts down from its Inspector value once the loading gate is passed; when it drops below
    /// zero the match starts.
    /// </summary>
    public float _countdownTimer = 4f;
    private bool _sentDoneLoading = false;
    private float _sendTimer = 0f;

    /// <summary>
    /// A value of -1 means the Inspector value of _countdownTimer has not been captured yet; it is
    /// set once, on the first show.
    /// </summary>
    private float originalCountdownTimer = -1f;

    private bool _hasPlayedIntro = false;
    private float _beginFightTimer = 0.0f;

    #region PanelBase Handling
    public override void OnShowStarted()
    {
        // Capturing the countdown only once lets every later show restore it. For example, with 4
        // the timer may end at -0.01 on one show and is put back to 4 on the next, instead of
        // starting the match at once.
        if ( originalCountdownTimer < 0f ) {
            originalCountdownTimer = _countdownTimer;
        }

        // Fills the panel before the first Update, and also records the possible trophy gain for
        // this match.
        UpdateHeroes();
        _sentDoneLoading = false;
        _sendTimer = 0f;

        _hasPlayedIntro = false;
        _beginFightTimer = 0f;

        _countdownTimer = originalCountdownTimer;
    }

    public override void OnShowComplete()
    {
        //	Nothing Needed Here.
    }

    public override void OnHideStarted()
    {
        //	Nothing Needed Here.
    }

    public override void OnHideComplete()
    {
        //	Nothing Needed Here.
    }
    #endregion

    public void Update()
    {
        // Both branches activate PreWindow once per show, since _sentDoneLoading is cleared again
        // in OnShowStarted.
        if ( !_sentDoneLoading && !GameData.GetInstance().Singleplayer )
        {
            _sentDoneLoading = true;
            PreWindow.gameObject.SetActive( true );
        }
        else if ( !_sentDoneLoading && GameData.GetInstance().Singleplayer )
        {
            PreWindow.gameObject.SetActive( true );
            _sentDoneLoading = true;
        }
        
        // A multiplayer match waits here until more than one player is done loading; singleplayer
        // skips the gate.
        if ( InGameManager.instance.DoneLoadingPlayers.Count <= 1 && !GameData.GetInstance().Singleplayer )
        {

            _sendTimer += Time.deltaTime;
            
            // DoneLoading is sent at most every 0.2 seconds. It is sent only after layer 0 of
            // PreWindow has played past the end of its current state (normalizedTime above 1). The
            // timer is reset only when a send happens, so it repeats for as long as the gate
            // holds.
            if ( _sendTimer > 0.2f )
            {
                if ( PreWindow.GetCurrentAnimatorStateInfo( 0 ).normalizedTime > 1f )
                {
                    InGameManager.instance.Players[0].NetworkProxyClient.DoneLoading();
                    _sendTimer = 0f;
                }

            }


            // Both fighters stay hidden on every frame of the wait, so they cannot appear before
            // the intro step turns them back on.
            if ( InGameManager.instance.Players[0].gameObject.activeSelf )
            {
                InGameManager.instance.Players[0].gameObject.SetActive( false );
            }
            if ( InGameManager.instance.Players[1].gameObject.activeSelf )
            {
                InGameManager.instance.Players[1].gameObject.SetActive( false );
            }


            // Returning here freezes both the countdown and the intro timer while waiting.
            return;
        }



        _countdownTimer -= Time.deltaTime;

        _beginFightTimer += Time.deltaTime;

        if ( !_hasPlayedIntro )
        {
            
            // The fighters appear and play their intros two seconds after the gate. With the
            // default countdown of 4, that leaves about two seconds of intro before the match
            // starts. PreWindow is then played out.
            if ( _beginFightTimer > 2f )
            {
                InGameManager.instance.Players[0].gameObject.SetActive( true );
                InGameManager.instance.Players[1].gameObject.SetActive( true );

                InGameManager.instance.Players[0].PlayIntro();
                InGameManager.instance.Players[1].PlayIntro();

                _hasPlayedIntro = true;

                PreWindow.Play( "preFightScreen_out" );
            }

        }

        if ( _countdownTimer < 0f )
        {
            // startMatchTime is later subtracted from the server time on the fight-end screen to
            // get the match length.
            GameData.GetInstance().startMatchTime = GameManager.Instance.GetServerTime();
            CanvasController.ClosePanel( Panels.InGame.FightBegin );
            InGameManager.instance.GameStatus = GameStatusEnum.InProgress;

            if ( GameData.GetInstance().playerData.IsShowingTutorial )
            {
                InGameManager.instance.StartTutorial();
            }
        }
    }

    /// <summary>
    /// Fills the top side from Players[0] together with the local player data, and the bottom side
    /// from Players[1]. A missing hero leaves that side's portrait, slots and stats as they were.
    /// </summary>
    public void UpdateHeroes()
    {
        if ( InGameManager.instance.Players[0].GetHero() != null )
        {
            TopHeroFrame.sprite = InGameManager.instance.Players[0].GetHero().icon;
        }

        if ( InGameManager.instance.Players[1].GetHero() != null )
        {
            BotHeroFrame.sprite = InGameManager.instance.Players[1].GetHero().icon;
        }

        BotPlayerNames.text = InGameManager.instance.Players[1].playerName.GetFit( longestPlayerName );
        BotHeroTrophies.text = InGameManager.instance.Players[1].trophies;

        // Every slot is hidden first, so only slots that match an equipped item type are shown
        // again below.
        for (int i = 0; i < TopFrames.Count; i++)
        {
            TopFrames[i].gameObject.SetActive( false );
        }

        for (int i = 0; i < BotFrames.Count; i++)
        {
            BotFrames[i].gameObject.SetActive( false );
        }


        if ( InGameManager.instance.Players[0].GetHero() != null )
        {
            List<ItemTemplate> equiped = InGameManager.instance.Players[0].GetHero().GetUsedItems();
            if ( equiped != null )
            {
                for (int i = 0; i < equiped.Count; i++)
                {
                    // The item's type selects the slot, so two items of the same type write to the
                    // same slot and the later one wins.
                    TopFrames[(int)equiped[i].type].gameObject.SetActive( true );
                    TopIcons[(int)equiped[i].type].sprite = equiped[i].image;
                    TopRarity[(int)equiped[i].type].sprite = itemRaritys[(int)equiped[i].DropRate];
                    TopItemLevel[(int)equiped[i].type].text = equiped[i].level.ToString();
                }
            }

            // The shown stats for the local hero are summed from GameData's equipment record, not
            // from the items listed above.
            HeroEquipment heroEquipment = GameData.GetInstance().GetEquipment(InGameManager.instance.Players[0].GetHero());
            
            int attackValue = 0;
            int defenceValue = 0;
            int healthValue = 0;
            if (heroEquipment != null)
            {
                for (int i = 0; i < heroEquipment.equipedItems.Count; i++)
                {
                    attackValue += heroEquipment.equipedItems[i].GetAttackValue();
                    defenceValue += heroEquipment.equipedItems[i].GetDefenceValue();
                    healthValue += heroEquipment.equipedItems[i].GetHpValue();
                }
            }

            // GetSetBonus returns a per-stat multiplier for the item sums. In this vector x scales
            // attack, y scales defence and z scales health.
            Vector3 mod = PlayFabHandler.instance.balancing.GetSetBonus(heroEquipment.equipedItems, InGameManager.instance.Players[0].GetHero().Id);
            
            // The shown stat is the base stat plus the item sum times the set bonus, rounded to a
            // whole number by the "0" format. For example, baseAttack 100, an item attack sum of
            // 20 and mod.x 1.5 give 130.
            TopItemStats[0].text = (InGameManager.instance.Players[0].GetHero().baseAttack + attackValue * mod.x).ToString("0");
            TopItemStats[1].text = (InGameManager.instance.Players[0].GetHero().baseDefence + defenceValue * mod.y).ToString("0");
            TopItemStats[2].text = (InGameManager.instance.Players[0].GetHero().baseHp + healthValue * mod.z).ToString("0");
        }

        if ( InGameManager.instance.Players[1].GetHero() != null )
        {
            List<ItemTemplate> equiped = InGameManager.instance.Players[1].GetHero().GetUsedItems();

            if ( equiped != null )
            {
                for (int i = 0; i < equiped.Count; i++)
                {
                    BotFrames[(int)equiped[i].type].gameObject.SetActive( true );
                    BotIcons[(int)equiped[i].type].sprite = equiped[i].image;
                    BotRarity[(int)equiped[i].type].sprite = itemRaritys[(int)equiped[i].DropRate];
                    BotItemLevel[(int)equiped[i].type].text = equiped[i].level.ToString();
                }
            }
            
            
            
            List<ItemTemplate> botEquipment = InGameManager.instance.Players[1].GetHero().GetUsedItems();
            
            int botAttackValue = 0;
            int botDefenceValue = 0;
            int botHealthValue = 0;
            if (botEquipment != null)
            {
                for (int i = 0; i < botEquipment.Count; i++)
                {
                    botAttackValue += botEquipment[i].GetAttackValue();
                    botDefenceValue += botEquipment[i].GetDefenceValue();
                    botHealthValue += botEquipment[i].GetHpValue();
                }
            }

            // The opponent's base stats come from balancing by player level, not from the hero.
            // Here z feeds attack, y defence and x health, and the item sums are scaled by the set
            // bonus.
            var baseValues = PlayFabHandler.instance.balancing.GetPlayerStats( InGameManager.instance.Players[1].playerLevel );
            Vector3 mod = PlayFabHandler.instance.balancing.GetSetBonus( botEquipment, InGameManager.instance.Players[1].GetHero().Id );
            
            BotItemStats[0].text = (baseValues.z+botAttackValue * mod.x).ToString();
            BotItemStats[1].text = (baseValues.y+botDefenceValue * mod.y).ToString();
            BotItemStats[2].text = (baseValues.x+botHealthValue * mod.z).ToString();
        }

        TopHeroTrophies.text = GameData.GetInstance().playerData.trophies.ToString();
        TopPlayerNames.text = GameData.GetInstance().playerData.playerName.GetFit( longestPlayerName );
        
        
        if ( GameData.GetInstance().playerData.IsShowingTutorial )
        {
            TopPlayerNames.text = "You";
        }
        
        // The trophy gain is the new score from EloRating.UpdateScores minus the current trophies.
        // The opponent's trophy text has its bold markup stripped so that int.Parse can read it;
        // it throws if the rest is not a plain integer.
        int trophyGain = EloRating.UpdateScores( GameData.GetInstance().playerData.trophies, int.Parse( InGameManager.instance.Players[1].trophies.RemoveBold() ), false ) - GameData.GetInstance().playerData.trophies;
        PlayFabHandler.instance.SetDataFor( PlayFabHandler.UserDataEnum.IS_INGAME, trophyGain.ToString(), true, false );
    }


}
