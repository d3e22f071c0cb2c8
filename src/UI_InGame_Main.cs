/*
 * Handles the main in-game panel's buttons. Two of them load the hero scene with a static flag
 * that chooses between heroes and items. After the panel is shown, the emoji selector is turned on
 * only for players with at least two played matches.
 */
using UnityEngine;
using FenleLio.UI;
using TMPro;
using FenleLio.Loading;
using FenleLio.TextLocalization;
using UnityEngine.UI;

public class UI_InGame_Main : UI_PanelBase 
{
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup( string data )
        {
            this.data = data;
        }
    }

    public HealthBar[] playerHpBars;
    public RageBar[] playerRageBars;

    public TextMeshProUGUI[] playerTrophyText;
    public TextMeshProUGUI[] playerNames;

    public Image[] playerHeroIcons;

    public GameObject emojiSelector;
    

    // Use this for initialization
    public override void SetupPanel( PanelSetupBase panelData )
    {
        PanelSetup _panelData = panelData as PanelSetup;
        if ( _panelData == null )
        {
            Debug.LogError( "Trying to setup panel with incorrect PanelSetup" );
        }
    }

    #region PanelBase Handling
    public override void OnShowStarted()
    {
        //	Nothing Needed Here.
    }

    public override void OnShowComplete()
    {
        var totalPlayedMatches = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches();
        // For example, a player with one played match gets no emoji selector, and a player with
        // two gets it.
        emojiSelector.SetActive( totalPlayedMatches >= 2 );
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

    public void ClickedBackToMenu()
    {
        LoadingController.LoadSceneNow( SceneName.GameScene );
    }

    public void Update()
    {
        

    }

    public void PlayGameClicked()
    {
        CanvasController.OpenPanel( FenleLio.UI.Panels.Menu.Reward, null, true );
    }

    public void ShowHeroes()
    {
        // The static flag is set before the scene load starts, so the hero scene is loaded with
        // the value already in place.
        UI_Game_Hero.showItems = false;
        LoadingController.LoadSceneNow( SceneName.HeroScene );
    }

    public void ShowItems()
    {
        UI_Game_Hero.showItems = true;
        LoadingController.LoadSceneNow( SceneName.HeroScene );
    }




}
