// Stand-in for Photon PUN (classic PhotonNetwork): an in-process game server on which no other player ever
// appears. Connecting succeeds, a random join finds no room, a created room holds only this player. Answers
// arrive on a later frame and reach every live Photon.PunBehaviour, as PUN's callbacks do. Each step is logged.
using System;
using UnityEngine;

public static class PhotonNetwork
{
    static ClientState _state = ClientState.PeerCreated;
    static Room _room;
    static int generation; // a disconnect drops every answer still on its way
    static bool wasConnected;
    static GameObject handler; // PUN's "PhotonMono" object: when the engine's world is reset, the connection goes with it

    static ClientState state { get { Alive(); return _state; } set { _state = value; } }
    static void Alive()
    {
        if ((object)handler == null || handler != null) return;
        handler = null; _state = ClientState.PeerCreated; _room = null; generation++; wasConnected = false;
        player.ID = -1; player.NickName = "";
    }

    public static bool autoJoinLobby = true, autoCleanUpPlayerObjects = true;
    public static PhotonPlayer player { get; } = new PhotonPlayer(true);
    public static Room room { get { Alive(); return _room; } private set { _room = value; } }
    public static string playerName { get => player.NickName; set => player.NickName = value; }
    /// <summary>
    /// Counts only this client's own room, while PUN gives the number of rooms in use on the
    /// server.
    /// </summary>
    public static int countOfRooms => room == null ? 0 : 1;
    public static bool isMasterClient => room != null;
    public static ClientState connectionStateDetailed => state;
    public static bool connected => state != ClientState.PeerCreated && state != ClientState.Disconnected && state != ClientState.Disconnecting && state != ClientState.ConnectingToMasterserver;
    public static bool connectedAndReady => connected && state != ClientState.Joining;
    public static ConnectionState connectionState =>
        state == ClientState.PeerCreated || state == ClientState.Disconnected ? ConnectionState.Disconnected
        : state == ClientState.ConnectingToMasterserver ? ConnectionState.Connecting
        : state == ClientState.Disconnecting ? ConnectionState.Disconnecting : ConnectionState.Connected;
    static bool OnMaster => connectedAndReady && (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby);

    /// <summary>
    /// Only subclasses of Photon.PunBehaviour are reached here; PUN also calls a method of the same
    /// name on any other MonoBehaviour that has one.
    /// </summary>
    static void Send(Action<Photon.PunBehaviour> callback)
    {
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
            if (behaviour != null) callback(behaviour);
    }

    static void Log(string step) => Debug.Log("Photon: " + step);

    static void Later(Action answer)
    {
        int sent = generation;
        StandIn.Later(() => { if (sent == generation) answer(); });
    }

    static void ReachMaster()
    {
        if (autoJoinLobby) { state = ClientState.JoinedLobby; Send(b => b.OnJoinedLobby()); }
        else { state = ClientState.ConnectedToMaster; Send(b => b.OnConnectedToMaster()); }
    }

    /// <summary>
    /// No server settings are read here and the version is only logged; PUN connects with the app
    /// id and region from its settings asset.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        if ((object)handler == null) { handler = new GameObject("PhotonMono"); UnityEngine.Object.DontDestroyOnLoad(handler); }
        wasConnected = true;
        state = ClientState.ConnectingToMasterserver;
        Later(() =>
        {
            player.UserId = player.UserId ?? Guid.NewGuid().ToString();
            state = ClientState.ConnectedToMaster;
            Log("connected to the master server, version " + gameVersion);
            Send(b => b.OnConnectedToPhoton());
            ReachMaster();
        });
        return true;
    }

    public static bool Reconnect()
    {
        if (!wasConnected || connectionState != ConnectionState.Disconnected)
        {
            Debug.LogWarning("Reconnect() failed. It needs an earlier connection and state 'Disconnected'. Current state: " + state);
            return false;
        }
        return ConnectUsingSettings(null);
    }

    public static void Disconnect()
    {
        if (connectionState == ConnectionState.Disconnected)
        {
            Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + state);
            return;
        }
        generation++;
        state = ClientState.Disconnecting;
        Later(() =>
        {
            state = ClientState.PeerCreated;
            Log("disconnected");
            if (LeftRoom()) Send(b => b.OnLeftRoom());
            Send(b => b.OnDisconnectedFromPhoton());
        });
    }

    /// <summary>
    /// The expected properties, player count, matching mode and users are ignored here; only the
    /// filter and lobby name reach the log.
    /// </summary>
    public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (!OnMaster)
        {
            Debug.LogError("JoinRandomRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        Later(() =>
        {
            Log("random join " + sqlLobbyFilter + " in lobby " + typedLobby?.Name + ": no room");
            Send(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null)
    {
        if (!OnMaster)
        {
            Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }
        roomOptions = roomOptions ?? new RoomOptions();
        state = ClientState.Joining;
        Later(() =>
        {
            room = new Room { Name = roomName ?? Guid.NewGuid().ToString(), MaxPlayers = roomOptions.MaxPlayers, IsOpen = roomOptions.IsOpen, IsVisible = roomOptions.IsVisible, IsLocalClientInside = true };
            if (roomOptions.CustomRoomProperties != null)
                foreach (var p in roomOptions.CustomRoomProperties) room.CustomProperties[p.Key] = p.Value;
            player.ID = 1;
            room.players.Add(player);
            state = ClientState.Joined;
            Log("created and joined room " + room.Name + " for " + room.MaxPlayers + " players");
            Send(b => b.OnCreatedRoom());
            Send(b => b.OnJoinedRoom());
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (state != ClientState.Joined)
        {
            Debug.LogWarning("Not sending leave operation. State is not 'Joined': " + state);
            return false;
        }
        state = ClientState.Leaving;
        Later(() =>
        {
            Log("left room " + room.Name);
            LeftRoom();
            Send(b => b.OnLeftRoom());
            ReachMaster();
        });
        return true;
    }

    static bool LeftRoom()
    {
        if (room == null) return false;
        room.IsLocalClientInside = false;
        room.removedFromList = true; // nobody else was inside: the server closes it
        room = null;
        player.ID = -1;
        return true;
    }
}
