/// <summary>
/// Constants for PlayFab player-data limits: update calls per 15 seconds, value updates per 5
/// minutes, and keys per request.
/// </summary>
public class PlayfabLimits
{

    public const int PlayerDataUpdatesPer15Seconds = 10;
    public const int PlayerDataValueUpdatesPer5Minutes = 150;
    // Maximum number of keys that can be updated with an UpdatePlayerStatistics/UpdatePlayerData call
    public const int PlayerDataUpdatesPerRequest = 10;
}
