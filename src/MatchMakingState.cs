/*
 * The steps PhotonManager goes through while looking for an opponent.
 */
public enum MatchMakingState
{
    Limbo,
    Connecting,
    Connected,
    JoiningRoom,
    JoinedRoom,
    CreatingRoom,
    WaitingInRoom,
    OtherPlayerJoined,
    InOnlineGame,
    InLocalGame
}
