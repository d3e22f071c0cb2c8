/*
 * No-connection screen that animates a searching label and calls PhotonNetwork.Reconnect every 2
 * seconds while enabled. Once Photon reports Connected, it returns to the previous panel, invokes
 * connectionReestablished and disables itself. Showing it again re-enables it.
 */
using System;
using FenleLio.TextLocalization;
using FenleLio.UI;
using TMPro;
using UnityEngine;

public class UI_Menu_NoConnection : UI_PanelBase
{
    public                  class                   PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup(string data)
        {
            this.data = data;
        }
    }

    private                 float                   _timer = 0;
    public                  TextMeshProUGUI         SearchingText;
    /// <summary>
    /// Invoked on each successful reconnect, after the return to the previous panel has been
    /// requested.
    /// </summary>
    public                  Action                  connectionReestablished;
    /// <summary>
    /// Seconds until the next reconnect attempt; reset to 2 after each attempt.
    /// </summary>
    private                 float                   reconnectIn = 2f; 

    public override void SetupPanel(PanelSetupBase panelData)
    {
        if (panelData as PanelSetup == null)
        {
            Debug.LogError("Trying to setup panel with incorrect PanelSetup");
            return;
        }

    }
    public override void OnShowStarted()
    {
        this.enabled = true;
        string searchText = Localizer.GetString("Menu_MatchMaking_Searching", TextType.SwipeFighters);
        SearchingText.text = "<b>" + searchText + "...</b>";
    }

    public override void OnShowComplete() {
    }

    public override void OnHideStarted()
    {
    }

    public override void OnHideComplete()
    {
    }

    /// <summary>
    /// The dot animation matches the matchmaking panel: one, two, then three visible dots over 1.5
    /// seconds, with transparent dots keeping the width. Disabling the component stops Update, so
    /// no reconnect attempts follow a successful connection.
    /// </summary>
    public void Update() {
        _timer += Time.deltaTime;
        string searchText = Localizer.GetString("Menu_MatchMaking_Searching", TextType.SwipeFighters);
        if (_timer > 1.5f) {
            SearchingText.text = "<b>" + searchText + "...</b>";
            _timer = 0;
        }
        else if (_timer > 1f) {
            SearchingText.text = "<b>" + searchText + "..</b>" +
                                 ".".AddColor(new Color(0, 0, 0, 0)).ToBoldString();
        }
        else if (_timer > 0.5f) {
            SearchingText.text = "<b>" + searchText + ".</b>" +
                                 "..".AddColor(new Color(0, 0, 0, 0)).ToBoldString();
        }

        reconnectIn -= Time.deltaTime;
        if (reconnectIn < 0) {
            reconnectIn = 2f;
            PhotonNetwork.Reconnect();
        }

        if (PhotonNetwork.connectionState == ConnectionState.Connected) {
            CanvasController.ReturnToPreviousPanel();
            connectionReestablished?.Invoke();
            this.enabled = false;
        }

    }

}
