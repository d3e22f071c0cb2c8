/*
 * Shows the "Trophies" leaderboard from PlayFab in a scrolling list. It first loads a page
 * centered on the current player, then pages up or down when the list is dragged past either end.
 * Each fetch shows the loader overlay, and the response or the shared error handler hides it
 * again. SetupList rebuilds the rows from LeaderboardEntries, sends the player's own entry to a
 * separate highlighted item, and places PlayerPositionReference as a placeholder row where the
 * player belongs. ScrollRectMoved keeps the highlighted item over that placeholder, or pins it to
 * the nearer edge of the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;
using TextMeshProUGUI = TMPro.TextMeshProUGUI;

public class UI_Menu_Leaderboard : UI_PanelBase {
    public class PanelSetup : PanelSetupBase {
        public string data;

        public PanelSetup(string data) {
            this.data = data;
        }
    }

    /// <summary>
    /// Current page of entries, replaced by each non-empty fetch and sorted by Position in
    /// SetupList, so index 0 is the highest-ranked row loaded.
    /// </summary>
    public List<PlayerLeaderboardEntry> LeaderboardEntries = new List<PlayerLeaderboardEntry>();
    public LeaderboardItem LeaderBoardItemTemplate;
    public GameObject loaderOverlay;
    public Color otherPlayers = Color.white;
    /// <summary>
    /// Highlighted row for the current player, kept outside the list and moved by ScrollRectMoved;
    /// SetupList compares its position field with the loaded range to place the placeholder.
    /// </summary>
    public LeaderboardItem PlayerLeaderboardItem;
    public Transform PlayerListParent;
    /// <summary>
    /// Placeholder row inside the list marking where the player belongs; the highlighted row
    /// follows its world position.
    /// </summary>
    public RectTransform PlayerPositionReference;
    public ScrollRect ScrollRect;
    public Color thisPlayerColor = Color.green;
    /// <summary>
    /// Page size for every request, and also the threshold GetMoreBelow uses to decide whether
    /// another page may exist.
    /// </summary>
    private const int ListMax = 100;
    private float _currentScrollOverMax;
    /// <summary>
    /// Rows built for other players; destroyed on every rebuild and when the panel finishes hiding.
    /// </summary>
    private readonly List<LeaderboardItem> _currentleaderboardItems = new List<LeaderboardItem>();
    private bool _hasCentered;
    /// <summary>
    /// Last normalized scroll position, read on mouse release to detect a drag past either end.
    /// </summary>
    private Vector2 _lastScrollPosition;
    private float _scrollOverMaxTime = 1.5f;
    private RectTransform _scrollRectTransform;
    private RectTransform PlayerLeaderboardItemRect;

    private int topEntryScore =>
        LeaderboardEntries.Count > 0
            ? LeaderboardEntries[0].StatValue
            : 0;

    /// <summary>
    /// Ranks of the first and last loaded entries, or 0 when nothing is loaded; they bound the
    /// paging requests and the SnapTo range.
    /// </summary>
    private int topEntryPosition =>
        LeaderboardEntries.Count > 0
            ? LeaderboardEntries[0].Position
            : 0;

    private int lastEntryPosition =>
        LeaderboardEntries.Count > 0
            ? LeaderboardEntries[LeaderboardEntries.Count - 1].Position
            : 0;

    public override void OnHideComplete() {
        _currentleaderboardItems.DestroyAndRemoveEntries();
    }


    /// <summary>
    /// Hides the highlighted row until the around-player page arrives.
    /// </summary>
    public override void OnShowStarted() {
        _hasCentered = false;
        PlayerLeaderboardItem.gameObject.SetActive(false);
        UpdateLeaderboardPosition();
    }

    public void ClickedClose() {
        CanvasController.ReturnToPreviousPanel();
    }

    public void GoToPlayer() {
        UpdateLeaderboardPosition();
    }

    /// <summary>
    /// Caches the RectTransforms that ScrollRectMoved reads on every scroll event.
    /// </summary>
    private void Awake() {
        loaderOverlay.SetActive(false);
        PlayerLeaderboardItemRect = PlayerLeaderboardItem.GetComponent<RectTransform>();
        _scrollRectTransform = ScrollRect.GetComponent<RectTransform>();
    }


    /// <summary>
    /// Requests up to ListMax entries starting at the given rank; the result goes to callback and
    /// failures go to SharedErrorCallback.
    /// </summary>
    private void GetLeaderboard(int fromPosition, Action<GetLeaderboardResult> callback) {
        loaderOverlay.SetActive(true);
        var request = new GetLeaderboardRequest {
            MaxResultsCount = ListMax,
            StatisticName = "Trophies",
            StartPosition = fromPosition
        };
        PlayFabClientAPI.GetLeaderboard(request, callback,
            SharedErrorCallback);
    }

    private void GetLeaderboardAroundPlayerCallback(GetLeaderboardAroundPlayerResult result) {
        loaderOverlay.SetActive(false);
        LeaderboardEntries = result.Leaderboard;
        SetupList();
    }

    /// <summary>
    /// Fetches the page that ends just above the first loaded rank. A top rank of 0 means nothing
    /// lies above it. Example: a top rank of 150 requests from 50, and a top rank of 40 is clamped
    /// to request from 0.
    /// </summary>
    private void GetMoreAbove() {
        if (topEntryPosition == 0)
            return;
        GetLeaderboard(Mathf.Max(0, topEntryPosition - ListMax), LeaderboardResponse);
    }

    /// <summary>
    /// Pages down only when the current page holds at least 99 entries, so a short page is treated
    /// as the end of the board.
    /// </summary>
    private void GetMoreBelow() {
        if (LeaderboardEntries.Count + 1 < ListMax)
            return;
        loaderOverlay.SetActive(true);
        GetLeaderboard(lastEntryPosition + 1, LeaderboardResponse);
    }

    /// <summary>
    /// Because rows for later entries are instantiated after this call, moving the placeholder to
    /// the end here leaves it between the rows ranked above and below the player.
    /// </summary>
    private void InsertPlayerEntry(PlayerLeaderboardEntry entry) {
        PlayerLeaderboardItem.Setup(entry.Position, entry.DisplayName, entry.StatValue, thisPlayerColor);
        PlayerLeaderboardItem.gameObject.SetActive(true);
        PlayerPositionReference.gameObject.SetActive(true);
        PlayerPositionReference.SetAsLastSibling();
    }

    /// <summary>
    /// An empty page leaves the current list as it is, so over-dragging past the true end changes
    /// nothing.
    /// </summary>
    private void LeaderboardResponse(GetLeaderboardResult response) {
        loaderOverlay.SetActive(false);
        if (response.Leaderboard.Count > 0) {
            LeaderboardEntries = response.Leaderboard;
            SetupList();
        }
    }

    /// <summary>
    /// On mouse release, a scroll position beyond the 0..1 range by more than 2.5 divided by the
    /// row count counts as an over-drag. Example: 50 rows give a margin of 0.05, so y must exceed
    /// 1.05 to load the previous page or drop below -0.05 to load the next one. With no rows the
    /// margin is infinite and neither page loads.
    /// </summary>
    protected void Update() {
        if (Input.GetMouseButtonUp(0)) {
            var offset = 2.5f / _currentleaderboardItems.Count;
            if (_lastScrollPosition.y > 1 + offset)
                GetMoreAbove();
            else if (_lastScrollPosition.y < -offset)
                GetMoreBelow();
        }

        // The U key loads the page starting 10000 ranks above the first loaded entry, clamped at
        // rank 0.
        if (Input.GetKeyDown(KeyCode.U)) {
            GetLeaderboard(Mathf.Max(0, topEntryPosition - 10000), LeaderboardResponse);
        }
    }


    /// <summary>
    /// If the whole placeholder lies inside the viewport, the highlighted row sits on top of it;
    /// otherwise the row is pinned to the viewport edge on the placeholder's side. Example: with a
    /// viewport 800 high and a row 100 high, the row is pinned at local y -350 or 350.
    /// </summary>
    private void ScrollRectMoved(Vector2 currentPosition) {
        _lastScrollPosition = currentPosition;
        
        var localPosition = _scrollRectTransform.InverseTransformPoint(PlayerPositionReference.position);
        var itemHalfHeight = PlayerPositionReference.sizeDelta.y / 2f;
        var top = localPosition - new Vector3(0f, itemHalfHeight);
        var bottom = localPosition + new Vector3(0f, itemHalfHeight);
        if (_scrollRectTransform.rect.Contains(top) && _scrollRectTransform.rect.Contains(bottom)) {
            PlayerLeaderboardItemRect.position = PlayerPositionReference.position;
        }
        else {
            if (localPosition.y < 0) {
                PlayerLeaderboardItemRect.localPosition =
                    new Vector3(PlayerLeaderboardItemRect.localPosition.x,
                        -_scrollRectTransform.rect.height / 2f + itemHalfHeight);
            }
            else {
                PlayerLeaderboardItemRect.localPosition =
                    new Vector3(PlayerLeaderboardItemRect.localPosition.x,
                        _scrollRectTransform.rect.height / 2f - itemHalfHeight);
            }
        }
    }


    private void SetupList() {
        // The listener is removed while rebuilding so that SnapTo setting the scroll position does
        // not run ScrollRectMoved against half-built rows; it is added back at the end.
        ScrollRect.onValueChanged.RemoveAllListeners();
        _currentleaderboardItems.DestroyAndRemoveEntries();
        LeaderboardEntries = LeaderboardEntries.OrderBy(entry => { return entry.Position; }).ToList();

        var containsThisPlayer = false;
        foreach (var entry in LeaderboardEntries) {
            if (entry.PlayFabId == PlayFabHandler.instance.GetPlayfabId()) {
                containsThisPlayer = true;
                InsertPlayerEntry(entry);
            }
            else {
                var item = Instantiate(LeaderBoardItemTemplate, PlayerListParent);
                item.transform.ResetVal();
                item.Setup(entry.Position, entry.DisplayName, entry.StatValue, otherPlayers);
                _currentleaderboardItems.Add(item);
            }
        }

        // When the player is not on this page, the placeholder is hidden if the player's position
        // is -1. Otherwise it goes at the end if the player ranks below the page, at the start if
        // above it, or in place of the row with the same rank.
        if (!containsThisPlayer) {
            if (PlayerLeaderboardItem.position == -1) {
                PlayerPositionReference.gameObject.SetActive(false);
            }
            else if (PlayerLeaderboardItem.position > lastEntryPosition) {
                PlayerPositionReference.SetAsLastSibling();
                SnapTo(lastEntryPosition);
            }
            else if (PlayerLeaderboardItem.position < topEntryPosition) {
                PlayerPositionReference.SetAsFirstSibling();
                SnapTo(topEntryPosition);
            }
            else {
                // Destroys the row whose rank equals the player's and puts the placeholder at that
                // child index.
                for (var i = 0; i < PlayerListParent.childCount; i++) {
                    var child = PlayerListParent.GetChild(i);
                    var leaderboardItem = child.GetComponent<LeaderboardItem>();
                    if (leaderboardItem == null || leaderboardItem.position != PlayerLeaderboardItem.position) continue;
                    Destroy(child.gameObject);
                    PlayerPositionReference.SetSiblingIndex(i);
                    break;
                }

                SnapTo(PlayerLeaderboardItem.position);
            }
        }
        else {
            SnapTo(PlayerLeaderboardItem.position);
        }

        ScrollRect.onValueChanged.AddListener(ScrollRectMoved);
    }

    /// <summary>
    /// Turns a rank into a normalized vertical position, 1 at the first loaded rank and 0 at the
    /// last. Example: ranks 0 to 99 with a focus of 25 give 1 - 25/99, about 0.75. The divisor is
    /// at least 1, so a one-entry page does not divide by zero.
    /// </summary>
    private void SnapTo(int focusPlacement) {
        // Forces layout so the newly built rows have their sizes before the scroll position is
        // set.
        Canvas.ForceUpdateCanvases();
        var value = 1 - Mathf.Clamp01((float) (focusPlacement - topEntryPosition) /
                                      Mathf.Max(1, lastEntryPosition - topEntryPosition));
        // Also stored as the last scroll position so that the next mouse release is not read as an
        // over-drag.
        _lastScrollPosition = new Vector2(value, value);
        ScrollRect.verticalNormalizedPosition = value;
    }

    /// <summary>
    /// Hides the overlay for any failed request and keeps the current list.
    /// </summary>
    private void SharedErrorCallback(PlayFabError error) {
        loaderOverlay.SetActive(false);
        Debug.LogError("Error getting leaderboard");
    }

    private void UpdateLeaderboardPosition() {
        loaderOverlay.SetActive(true);
        var request = new GetLeaderboardAroundPlayerRequest {
            StatisticName = "Trophies",
            MaxResultsCount = ListMax
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request,
            GetLeaderboardAroundPlayerCallback, SharedErrorCallback);
    }
}
