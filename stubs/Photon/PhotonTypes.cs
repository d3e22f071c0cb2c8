// Stand-in for Photon PUN (classic): players, rooms, lobbies, states, the behaviour base classes with their
// callbacks, PhotonView with RPCs, and the ExitGames Hashtable/SupportClass helpers the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public enum ClientState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }
public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PunRPC : Attribute { }

public class TypedLobby
{
    public string Name; public LobbyType Type;
    public TypedLobby() { Name = ""; }
    public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true, IsVisible = true;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class PhotonPlayer
{
    public int ID { get; internal set; } = -1;
    public string NickName = "";
    public string UserId { get; internal set; }
    public readonly bool IsLocal;
    internal PhotonPlayer(bool isLocal) { IsLocal = isLocal; }
}

public class RoomInfo
{
    public string Name { get; internal set; }
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public int MaxPlayers { get; set; }
    public bool removedFromList { get; internal set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    public int PlayerCount => players.Count;
    public bool IsLocalClientInside { get; internal set; }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender; public readonly PhotonView photonView; public readonly double timestamp;
    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) { sender = player; this.timestamp = timestamp; photonView = view; }
}

// Only this player is ever in a room: RPCs for everyone run here at once, RPCs for the others reach nobody.
public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        parameters = parameters ?? new object[0];
        bool found = false;
        foreach (var component in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (var method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
                var ps = method.GetParameters();
                // The info passed here carries UnityEngine.Time.time, which is seconds since this
                // client started; in PUN the timestamp is the server time at which the RPC was
                // sent.
                var args = ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                    ? parameters.Append(new PhotonMessageInfo(PhotonNetwork.player, UnityEngine.Time.time, this)).ToArray() : parameters;
                if (ps.Length != args.Length) continue;
                method.Invoke(component, args);
                found = true;
            }
        if (!found) UnityEngine.Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + parameters.Length + " argument(s).");
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToPhoton() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnDisconnectedFromPhoton() { }
    }
}

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Reading a missing key throws KeyNotFoundException here, as any Dictionary does, while
    /// Photon's own Hashtable indexer returns null for a missing key.
    /// </summary>
    public class Hashtable : Dictionary<object, object> { }

    public static class SupportClass
    {
        public static string ToStringFull(this object[] data) => data == null ? "null" : string.Join(", ", data.Select(o => o == null ? "null" : o.ToString()));
    }
}
