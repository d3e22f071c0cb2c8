/*
 * Shows the end-of-match screen with both players' names, portraits and WINNER or LOSER labels,
 * reports the match length to analytics, and opens the Reward panel three seconds after being
 * shown. OnShowStarted fills the labels and starts the timer, and Update counts it down.
 */
using UnityEngine;
using FenleLio.UI;
using TMPro;
using FenleLio.Loading;
using UnityEngine.UI;
using Facebook.Unity;

public class UI_InGame_FightEnd : UI_PanelBase 
{
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup( string data )
        {
            this.data = data;
        }
    }

    public TextMeshProUGUI youName, youResult;
    public Image youProfile;

    public TextMeshProUGUI opponentName, opponentResult;
    public Image opponentProfile;

    private float _timer;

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
        opponentName.text = InGameManager.instance.Players[1].playerName.ToBoldString<string>();
        youName.text = GameData.GetInstance().playerData.playerName.ToBoldString<string>();
        
        if ( GameData.GetInstance().playerData.IsShowingTutorial )
        {
            youName.text = "You";
        }

        // Any status other than Victory is shown as a loss for the local player.
        if ( InGameManager.instance.GameStatus == GameStatusEnum.Victory )
        {
            youResult.text = "<b>WINNER<b>";
            opponentResult.text = "<b>LOSER<b>";
        }
        else
        {
            youResult.text = "<b>LOSER<b>";
            opponentResult.text = "<b>WINNER<b>";
        }

        if ( InGameManager.instance.Players[0].GetHero() != null )
        {
            youProfile.sprite = InGameManager.instance.Players[0].GetHero().icon;
        }

        if ( InGameManager.instance.Players[1].GetHero() != null )
        {
            opponentProfile.sprite = InGameManager.instance.Players[1].GetHero().icon;
        }

        // Starts the delay before the Reward panel opens; Update uses -1 to mean it has already
        // opened.
        _timer = 3f;
        
        // The match length runs from the startMatchTime stamped when the countdown ended to the
        // current server time. It is reported only after the tutorial has been completed.
        float matchLength = (float)GameManager.Instance.GetServerTime().Subtract( GameData.GetInstance().startMatchTime ).TotalSeconds;
        if ( GameData.GetInstance().TutorialCompleted )
            GameAnalyticsManager.MatchEnded( GameData.GetInstance().Singleplayer, matchLength, InGameManager.instance.GameStatus == GameStatusEnum.Victory );
    }

    public override void OnShowComplete()
    {
        //	Nothing Needed Here.
    }

    public override void OnHideStarted()
    {
        Debug.LogError("FightEnd - OnHideStarted");
    }

    public override void OnHideComplete()
    {
        Debug.LogError("FightEnd - OnHideComplete");

        
    }
    #endregion

    public void ClickedBackToMenu()
    {
        LoadingController.LoadSceneNow( SceneName.GameScene );
    }

    public void Update()
    {
        if ( _timer != -1f )
        {
            _timer -= Time.deltaTime;

            // Setting -1 right after opening means Reward opens only once per show, until
            // OnShowStarted sets the timer back to 3.
            if ( _timer < 0f )
            {
                CanvasController.OpenPanel( FenleLio.UI.Panels.Menu.Reward );
                _timer = -1f;
            }
        }
    }
}
