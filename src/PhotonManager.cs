/*
 * Runs 1v1 matchmaking on Photon PUN with a persistent singleton. StartGame sends a player with
 * fewer than 3 total matches straight to a local AI game. Otherwise it connects and runs
 * StartFindGameRoutine, which in each of 3 rounds tries to join a room, hosts its own room for a
 * short wait, then tries to join again. It matches only rooms whose C0 property lies within a
 * trophy range that widens each round. The Photon callbacks write _state, and the coroutines poll
 * it to know when a join or create has resolved. When a room fills, WaitToStartOnlineGame
 * exchanges user info by RPC and loads the game scene; if every round fails, a local game starts.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using ExitGames.Client.Photon;
using Photon;
using System;
using System.Collections.Generic;

public class PhotonManager : PunBehaviour {

    private static PhotonManager _instance;
    /// <summary>
    /// Creates a GameObject carrying a new PhotonManager when none exists yet; Awake also stores
    /// itself here, so a scene instance takes over.
    /// </summary>
    public static PhotonManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PhotonManager").AddComponent<PhotonManager>();
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    private NetworkConnection _networkConnection;
    /// <summary>
    /// Fetched lazily from the static instance; global:: is needed because this property has the
    /// same name as its type.
    /// </summary>
    private NetworkConnection NetworkConnection
    {
        get
        {
            if (_networkConnection == null)
            {
                _networkConnection = global::NetworkConnection.instance;
            }
            return _networkConnection;
        }
    }

    /// <summary>
    /// Matchmaking phase, read by the coroutines and written by them and by the Photon callbacks.
    /// </summary>
    public MatchMakingState _state;
    public ClientState PhotonState { get { return PhotonNetwork.connectionStateDetailed; } }

    private TypedLobby _sqlLobby;

    private int _playerScore;
    private int _findRoomAttempts;
    private int _retryConnectCount;

    private bool _connectInUpdate = true;
    private bool _startOnConnected;
    private bool _disconnecting;

    private DateTime _timeRoomCreated;

    protected void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        _sqlLobby = new TypedLobby("matchedLobby", LobbyType.SqlLobby);
        PhotonNetwork.autoJoinLobby = false;
    }

    /// <summary>
    /// The lerp weight is the room count over 1000, clamped to 0..1, and the result is truncated to
    /// int before being multiplied by the round number. With 0 rooms in round 1 this gives 51; with
    /// 500 rooms in round 2 it gives 31 * 2 = 62; with 1000 or more rooms it gives 11 per round.
    /// </summary>
    private int MatchmakingScoreDiff => (int) Mathf.Lerp(51, 11, PhotonNetwork.countOfRooms / 1000f) * _findRoomAttempts;
    private int MaxMatchmakingScore => _playerScore + MatchmakingScoreDiff;
    /// <summary>
    /// Clamped at zero: with 20 trophies and a difference of 51, the range is 0 to 71.
    /// </summary>
    private int MinMatchmakingScore
    {
        get
        {
            int res = _playerScore - MatchmakingScoreDiff;
            return Mathf.Max(0, res);
        }
    }

    public void StartGame()
    {
        GameData data = GameData.GetInstance();
        // Fewer than 3 total matches played means a local game against the easier AI with no
        // Photon connection at all.
        data.easyAIDueToFirstMatches = PlayFabHandler.instance.balancing.progression.GetTotalPlayedMatches() < 3;

        if (data.easyAIDueToFirstMatches)
        {
            StartCoroutine(StartLocalGame());
        }
        else
        {
            _playerScore = data.playerData.trophies;
            Connect();
            StartCoroutine(StartFindGameRoutine());
        }
    }

    /// <summary>
    /// Setting _disconnecting stops OnDisconnectedFromPhoton from reconnecting. Clearing the
    /// user-info list keeps stale entries from counting toward the next match start.
    /// </summary>
    public void StopAndClear()
    {
        StopAllCoroutines();
        _disconnecting = true;
        PhotonNetwork.Disconnect();
        NetworkConnection.DoneSendingUserInfo.Clear();
    }

    /// <summary>
    /// Does nothing when already connected. When the player name is empty, it falls back to the
    /// stored player name and then to the PlayFab ID.
    /// </summary>
    private void Connect()
    {
        _disconnecting = false;
        if (!PhotonNetwork.connected)
        {
            _state = MatchMakingState.Connecting;
            Debug.Log("Connecting to Photon Master");
            _connectInUpdate = false;
            PhotonNetwork.autoCleanUpPlayerObjects = true;
            PhotonNetwork.ConnectUsingSettings(GameData.PHOTON_VERSION);

            if (string.IsNullOrEmpty(PhotonNetwork.playerName))
            {
                PhotonNetwork.playerName = string.IsNullOrEmpty(GameData.GetInstance().playerData.playerName) ? PlayFabHandler.instance.GetPlayfabId() : GameData.GetInstance().playerData.playerName;
            }
        }
    }

    private IEnumerator StartFindGameRoutine()
    {
        _findRoomAttempts = 1;

        // Runs 3 rounds (attempts 1 to 3), each widening the score range through
        // MatchmakingScoreDiff.
        while (_findRoomAttempts < 4)
        {
            Debug.LogError("Min: " + MinMatchmakingScore + ", Max: " + MaxMatchmakingScore);
            // Joins and creates only work while this client is ready on the master server and
            // outside any room. This wait also covers the time it takes to get back to the master
            // server after leaving a room.
            while (!PhotonNetwork.connectedAndReady || PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster || PhotonNetwork.room != null)
            {
                yield return null;
            }

            yield return StartCoroutine(AttemptJoinRandomRoom());

            if (_state == MatchMakingState.JoinedRoom)
            {
                yield return StartCoroutine(WaitToStartOnlineGame());

                if (_state == MatchMakingState.InOnlineGame)
                {
                    yield break;
                }
                else LeaveRoom();
            }

            while (!PhotonNetwork.connectedAndReady || PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster || PhotonNetwork.room != null)
            {
                yield return null;
            }

            // Hosts a room carrying this player's score, then waits 2 to 4 seconds for an opponent
            // before leaving and trying to join again.
            yield return StartCoroutine(CreateRoom());
            yield return StartCoroutine(WaitInOwnRoom());
            if (_state == MatchMakingState.OtherPlayerJoined)
            {
                yield return StartCoroutine(WaitToStartOnlineGame());
                if (_state == MatchMakingState.InOnlineGame)
                {
                    yield break;
                }
            }

            LeaveRoom();

            while (!PhotonNetwork.connectedAndReady || PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster || PhotonNetwork.room != null)
            {
                yield return null;
            }

            yield return StartCoroutine(AttemptJoinRandomRoom());

            if (_state == MatchMakingState.JoinedRoom)
            {
                yield return StartCoroutine(WaitToStartOnlineGame());

                if (_state == MatchMakingState.InOnlineGame)
                {
                    yield break;
                }

                LeaveRoom();
            }

            ++_findRoomAttempts;
        }

        Debug.LogError("LOCAL GAME");
        StartCoroutine(StartLocalGame());
    }

    /// <summary>
    /// When this client is alone, the room is first hidden and closed, so nobody is matched into it
    /// while it empties.
    /// </summary>
    private static void LeaveRoom()
    {
        Room room = PhotonNetwork.room;
        if (room == null)
        {
            return;
        }
        if (room.PlayerCount > 1)
        {
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            room.IsVisible = false;
            room.IsOpen = false;
            PhotonNetwork.LeaveRoom();
        }
    }

    /// <summary>
    /// Broadcasts this player's user ID and character info, then loops. It resends every half
    /// second until DoneSendingUserInfo holds at least 2 entries, then starts the online game once
    /// the room is full and this client is still inside. The loop stops after about 3 seconds, or
    /// when the room stops being full. In that case _state keeps its previous value, so the caller
    /// leaves the room.
    /// </summary>
    private IEnumerator WaitToStartOnlineGame()
    {
        bool waiting = true;
        float seconds = 0f;
        Room myRoom = PhotonNetwork.room;
        NetworkConnection.pv.RPC("DoneSendingUserInfoRPC", PhotonTargets.All, PhotonNetwork.player.UserId, GameData.GetInstance().GetCharacterInfo().ToArray());
        while (waiting)
        {
            seconds += Time.deltaTime;
            // This is evaluated before the checks below, so a failed condition ends the loop only
            // on the next pass; the half-second wait adds to seconds toward the 3-second limit.
            waiting = seconds < 3 && myRoom.PlayerCount == myRoom.MaxPlayers && myRoom.IsLocalClientInside;
            if (NetworkConnection.DoneSendingUserInfo.Count < 2)
            {
                yield return new WaitForSeconds(0.5f);
                seconds += 0.5f;
                if (NetworkConnection.DoneSendingUserInfo.Count < 2)
                {
                    NetworkConnection.pv.RPC("DoneSendingUserInfoRPC", PhotonTargets.All, PhotonNetwork.player.UserId, GameData.GetInstance().GetCharacterInfo().ToArray());
                }
            }
            
            else if (myRoom.PlayerCount == myRoom.MaxPlayers && myRoom.IsLocalClientInside)
            {
                _state = MatchMakingState.InOnlineGame;
                UI_Menu_Matchmaking.Instance.SetStartingMatchText();
                GameData.GetInstance().Singleplayer = false;
                Debug.LogError("Not singleplayer");
                FenleLio.Audio.SoundManager.StopSound(FenleLio.Audio.SoundName.SearchingForOponent);

                FenleLio.Loading.LoadingController.LoadSceneNow(FenleLio.Loading.SceneName.InGameScene);
                GameAnalyticsManager.TrackStartMatch(isOnline: true);
                yield break;
            }

            yield return null;
        }

    }

    private IEnumerator StartLocalGame()
    {
        _state = MatchMakingState.InLocalGame;
        Debug.LogError("LOCAL GAME STARTED!");
        LeaveRoom();
        UI_Menu_Matchmaking.Instance.SetFoundOpponentText();
        // The integer Random.Range excludes its maximum, so the +1 lets the highest unlocked arena
        // level be chosen.
        GameData.GetInstance().playerData.SuggestedLevel = UnityEngine.Random.Range(0, GameData.GetInstance().GetHighestUnlockedArenaLevel() + 1);
        Debug.LogError("Singleplayer");
        GameData.GetInstance().Singleplayer = true;
        GameAnalyticsManager.TrackStartMatch(isOnline: false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.6f));
        UI_Menu_Matchmaking.Instance.SetStartingMatchText();
        FenleLio.Audio.SoundManager.StopSound(FenleLio.Audio.SoundName.SearchingForOponent);

        FenleLio.Loading.LoadingController.LoadSceneNow(FenleLio.Loading.SceneName.InGameScene);
    }

    /// <summary>
    /// Waits a random 2 to 4 seconds, ending early if the room fills or stops being open, visible
    /// and listed. Only a full room sets OtherPlayerJoined.
    /// </summary>
    private IEnumerator WaitInOwnRoom()
    {
        _state = MatchMakingState.WaitingInRoom;

        bool waiting = true;
        float seconds = 0f;
        float waitTime = UnityEngine.Random.Range(2f, 4f);
        Room myRoom = PhotonNetwork.room;
        while (waiting)
        {
            seconds += Time.deltaTime;
            waiting = seconds < waitTime && RoomIsOpen(myRoom) && myRoom.PlayerCount != myRoom.MaxPlayers;
            yield return null;
        }

        if (myRoom != null && myRoom.PlayerCount == myRoom.MaxPlayers)
        {
            _state = MatchMakingState.OtherPlayerJoined;
        }
    }

    private IEnumerator AttemptJoinRandomRoom()
    {
        _state = MatchMakingState.JoiningRoom;

        // Filters the SQL lobby on the room property C0; for example, trophies of 100 in round 1
        // with no rooms give (C0 BETWEEN 49 AND 151).
        string sqlLobbyFilter = "(C0 BETWEEN " + MinMatchmakingScore + " AND " + MaxMatchmakingScore + ")";

        bool couldJoin = PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.FillRoom, _sqlLobby, sqlLobbyFilter);
        // Waits until a callback replaces JoiningRoom: OnJoinedRoom sets JoinedRoom, and a failed
        // join sets Connected or Limbo.
        yield return new WaitWhile(JoiningRoom);
    }

    private IEnumerator CreateRoom()
    {
        _state = MatchMakingState.CreatingRoom;

        // A null room name lets the server pick one. Listing C0 in CustomRoomPropertiesForLobby
        // makes it visible to other players' SQL filters.
        var roomOptions = new RoomOptions
        {
            MaxPlayers = 2,
            CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "C0", _playerScore } },
            CustomRoomPropertiesForLobby = new[] { "C0" }
        };
        PhotonNetwork.CreateRoom(null, roomOptions, _sqlLobby);
        // Creating a room also joins it, so OnJoinedRoom or OnPhotonCreateRoomFailed ends this
        // wait.
        yield return new WaitWhile(CreatingRoom);
    }

    private bool RoomIsOpen(Room room)
    {
        return room != null && room.IsOpen && room.IsVisible && !room.removedFromList;
    }

    private bool JoiningRoom()
    {
        return _state == MatchMakingState.JoiningRoom;
    }

    private bool CreatingRoom()
    {
        return _state == MatchMakingState.CreatingRoom;
    }

    #region callbacks

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Debug.LogError(codeAndMsg[0].ToString());
        if (codeAndMsg[0].ToString() == "32758")
        {
            
        }

        // Changing the state away from JoiningRoom releases the WaitWhile in
        // AttemptJoinRandomRoom.
        _state = PhotonNetwork.connected ? MatchMakingState.Connected : MatchMakingState.Limbo;
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        _state = PhotonNetwork.connected ? MatchMakingState.Connected : MatchMakingState.Limbo;
    }

    public override void OnJoinedRoom()
    {
        _state = MatchMakingState.JoinedRoom;
    }

    public override void OnLeftRoom()
    {
        LeaveRoom();
    }

    public override void OnDisconnectedFromPhoton()
    {
        _state = MatchMakingState.Limbo;
        // Reconnects automatically unless StopAndClear asked for this disconnect.
        if (!_disconnecting)
            Connect();
    }

    public override void OnConnectedToPhoton()
    {
        _state = MatchMakingState.Connected;
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.LogError("OtherPlayer left game....");
    }

    public override void OnJoinedLobby()
    {
        Debug.LogError("Joined lobby");
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.LogError("OnPhotonJoinRoomFailed - " + codeAndMsg.ToStringFull());
        PhotonNetwork.Disconnect();
        Connect();
    }

    #endregion
}
