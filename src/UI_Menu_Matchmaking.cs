/*
 * Matchmaking screen shown while the game searches for an opponent. Showing it clears the stored
 * network user info, picks a random localized hint and starts the search through PhotonManager;
 * once shown, it loops the search sound. Closing the panel or pausing the app stops the search,
 * leaves the panel and stops that sound. While searching, Update animates trailing dots, and the
 * found-opponent and starting-match texts end that animation.
 */
using System;
using FenleLio.TextLocalization;
using FenleLio.Singletons;
using FenleLio.Audio;
using FenleLio.UI;
using UnityEngine;
using TMPro;

public class UI_Menu_Matchmaking : UI_PanelBase
{
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup(string data)
        {
            this.data = data;
        }
    }

    /// <summary>
    /// Set each time the panel starts showing.
    /// </summary>
    public static                UI_Menu_Matchmaking Instance;
    public TextLocalizer        hintText;
    public TextMeshProUGUI      SearchingText;
    private float               _searchEffectTimer = 0;
    private bool                _searching;



    public override void OnShowComplete()
    {
        SoundManager.PlayLooping("SearchingForOponent");

        Debug.LogError("UI_Menu_Matchmaking - OnShowComplete");
    }

    /// <summary>
    /// Unity calls this when the app pauses or resumes; a pause cancels the search the same way
    /// ClickedClose does.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PhotonManager.Instance.StopAndClear();
            Debug.LogError("ReturningToPreviouspanel OnApplicationPause - (PhotonManager 198)");
            CanvasController.ReturnToPreviousPanel();
            SoundManager.StopSound("SearchingForOponent", -1);
        }
    }
    public override void OnShowStarted()
    {
        Instance = this;
        _searching = true;

        var network = NetworkConnection.instance;
        network.DoneSendingUserInfo.Clear();
        network.userInfos.Clear();

        // Picks a random hint; the integer Random.Range excludes its upper bound, so the index
        // stays inside the array.
        var hint = SingletonAsset<Localizer>.Instance.sfHintsInfo.dataArray[UnityEngine.Random.Range(0, SingletonAsset<Localizer>.Instance.sfHintsInfo.dataArray.Length)];
        hintText.SetText(hint.Localizerid, TextType.Hints);

        PhotonManager.Instance.StartGame();

        Debug.LogError("UI_Menu_Matchmaking - OnShowStarted");
    }

    public override void SetupPanel(PanelSetupBase panelData)
    {
        if (panelData as PanelSetup == null)
        {
            Debug.LogError("Trying to setup panel with incorrect PanelSetup");
            return;
        }

    }

    public void ClickedClose() {
        PhotonManager.Instance.StopAndClear();
        CanvasController.ReturnToPreviousPanel();
        SoundManager.StopSound("SearchingForOponent", -1);
    }

    public void SetFoundOpponentText() {
        // The inherited hideSoundName is blanked only around the StopSound call and restored right
        // after.
        string hideTemp = hideSoundName;
        hideSoundName = string.Empty;
        SoundManager.StopSound("SearchingForOponent", -1);
        hideSoundName = hideTemp;
        _searching = false;
        SearchingText.text = Localizer.GetString("Menu_MatchMaking_FoundOpponent", TextType.SwipeFighters);
    }

    public void SetStartingMatchText() {
        _searching = false;
        SearchingText.text = Localizer.GetString("Menu_MatchMaking_Starting", TextType.SwipeFighters);
    }
    
    /// <summary>
    /// The animation cycles every 1.5 seconds: one visible dot after 0.5 s, two after 1 s, and
    /// three after 1.5 s, when the timer resets. The missing dots are drawn fully transparent, so
    /// the text keeps the same width throughout.
    /// </summary>
    protected void Update() {
        if (!_searching) return;
        _searchEffectTimer += Time.deltaTime;
        string searchText = Localizer.GetString("Menu_MatchMaking_Searching", TextType.SwipeFighters);
        if (_searchEffectTimer > 1.5f) {
            SearchingText.text = "<b>" + searchText + "...</b>";
            _searchEffectTimer = 0;
        }
        else if (_searchEffectTimer > 1f) {
            SearchingText.text = "<b>" + searchText + "..</b>" +
                                 ".".AddColor(new Color(0, 0, 0, 0)).ToBoldString();
        }
        else if (_searchEffectTimer > 0.5f) {
            SearchingText.text = "<b>" + searchText + ".</b>" +
                                 "..".AddColor(new Color(0, 0, 0, 0)).ToBoldString();
        }
    }
}
