/*
 * Logs the device into PlayFab with its Android ID, then keeps player data in a local string
 * cache, mirrors that cache to a file and uploads changes to PlayFab in throttled batches. After
 * login, title data and four item catalogs are fetched into the shared BackendBalancing object.
 * The objects in enableWhenInited are switched on once both user data and balancing have arrived.
 * Writes go through SetDataFor, which updates UserData, rewrites the local file and queues the
 * key. SendToPlayfab, repeated every half second from login, drains that queue ten keys at a time
 * and re-queues failed batches a limited number of times, while Update drives reconnection and
 * re-requests failed catalogs.
 */
using PlayFab;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using PlayFab.ClientModels;
using Newtonsoft.Json;

/// <summary>
/// Works as a scene-persistent singleton: Awake stores itself in instance, so the static properties
/// and any class reading instance need Awake to have run first.
/// </summary>
public class PlayFabHandler : MonoBehaviour
{
    public static PlayFabHandler instance;

    /// <summary>
    /// NonSerialized keeps Unity from saving this list with the scene; it holds the player's owned
    /// items parsed from the INVENTORY string by ExtractInventory, not the catalog ids kept in
    /// balancing.
    /// </summary>
    [System.NonSerialized]
    public List<ItemBaseInfo> itemIds = new List<ItemBaseInfo>();

    /// <summary>
    /// Each member's ToString is the PlayFab user data key, and LoadUserData walks the numeric
    /// values from 0 up to COUNT, so a new key must be added before COUNT to be loaded.
    /// </summary>
    public enum UserDataEnum
    {
        XP,
        GEMS,
        GOLD,
        THROPIES,
        INVENTORY,
        CHESTS,
        FREE_CHEST,
        SELECTED_HERO,
        OWNED_HEROES,
        EQUIPMENT,
        AD_BOOST,
        LAST_TUTORIAL,
        HAS_LIKED_FACEBOOK,
        HERO_PROGRESSION,
        DAILY_FIGHTS,
        REWARDCHESTS_OPENED,
        IS_INGAME,
        PACKAGES_BOUGHT,
        DAILY_CHALLENGE,
        DAILY_REWARD,
        ITEM_SCHEDULE,
        CHESTCOUNTS,
        /// <summary>
        /// Upper bound for loops only; it has no default value of its own and is not written as a
        /// key anywhere in this class.
        /// </summary>
        COUNT,
    }

    public enum Bools
    {
        HAS_CLAIMED_HERO_CHEST
    }

    /// <summary>
    /// One inventory entry as read from or written to the INVENTORY string: id, level and stack
    /// count, in that order.
    /// </summary>
    public class ItemBaseInfo
    {
        public ItemBaseInfo()
        {
        }

        public string id;
        public int level;
        public int stackCount;
    }

    /// <summary>
    /// Local cache of every user data value as a string, keyed by enum; GetDataFor reads it and
    /// SaveUserDataToFile writes it out.
    /// </summary>
    public Dictionary<UserDataEnum, string> UserData = new Dictionary<UserDataEnum, string>();

    /// <summary>
    /// Pending uploads, holding the latest unsent value per key; SetDataFor replaces an older
    /// pending value instead of adding a second one, and SendToPlayfab drains it.
    /// </summary>
    private Dictionary<UserDataEnum, string> _playfabRequests = new Dictionary<UserDataEnum, string>();

    private string PlayFabID = string.Empty;
    /// <summary>
    /// Reads through instance, so Awake must have run; true from a failed login or user data load
    /// until Update's countdown starts the next Connect.
    /// </summary>
    public static bool didFailToConnect
    {
        get
        {
            return instance.failedToConnect;
        }
    }

    private bool hasConnected = false;
    public bool isFakeConnected = false;
    private bool failedToConnect = false;
    /// <summary>
    /// Countdown in seconds for the reconnect timer: OnLoginFailure sets it to 3, and Update resets
    /// it to 0.5 after each expiry.
    /// </summary>
    private float updateTextIn = .5f;

    public BackendBalancing balancing = new BackendBalancing();
    /// <summary>
    /// Seconds left before the next reconnect while failed, otherwise 0; right after OnLoginFailure
    /// it reads 3 and drops by each frame's deltaTime.
    /// </summary>
    public static float reconnectTime
    {
        get
        {
            return (instance.failedToConnect ? instance.updateTextIn : 0);
        }
    }

    /// <summary>
    /// GameObjects switched on once by EnableInitObjects after login and balancing are both done;
    /// null entries are skipped.
    /// </summary>
    public List<GameObject> enableWhenInited = new List<GameObject>();

    /// <summary>
    /// Stores the singleton before any Start runs and keeps the object across scene loads, so the
    /// login state and the upload queue survive scene changes.
    /// </summary>
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
        FenleLio.Singletons.SingletonCreate<FenleLio.Audio.SoundManager>.Instance.Initialize();
        FenleLio.Singletons.SingletonLoad<FenleLio.Loading.LoadingController>.Instance.Initialize();
    }

    private int updateTextId = 0;
    /// <summary>
    /// Set by OnLoginSuccess and by a failed catalog request; while any is true, Update calls
    /// DownloadItemData, which fetches only the flagged catalogs.
    /// </summary>
    private bool reloadWeapons = false;
    private bool reloadHelmets = false;
    private bool reloadCharms = false;
    private bool reloadSets = false;

    public void Start()
    {
        Connect();
    }

    /// <summary>
    /// Guards EnableInitObjects so it runs a single time.
    /// </summary>
    private bool hasStarted = false;

    private void Update()
    {
        // hasConnected comes from a new account or a finished user data load, and
        // balancing.hasBeenLoaded from the title data load; these can arrive in either order, so
        // the check repeats each frame.
        if (hasConnected && !hasStarted && balancing.hasBeenLoaded)
        {
            hasStarted = true;
            EnableInitObjects();
        }

        // After a failure, count updateTextIn down, then clear the flag and log in again; each new
        // failure sets the flag again, so retries keep going.
        if (failedToConnect)
        {
            updateTextIn -= Time.deltaTime;
            if (updateTextIn <= 0)
            {
                failedToConnect = false;
                updateTextIn = .5f;
                Connect();
            }
        }
        else if (!hasConnected && !isFakeConnected)
        {
            // While the first login is still pending, the countdown only cycles from 0.5 down to 0
            // and back.
            updateTextIn -= Time.deltaTime;

            if (updateTextIn < 0)
            {
                updateTextIn = .5f;
            }
        }

        // A catalog request that failed sets its flag again in its error callback, so the download
        // is repeated on a following frame until it succeeds.
        if (reloadCharms || reloadHelmets || reloadWeapons || reloadSets)
        {
            DownloadItemData();
        }
    }

    /// <summary>
    /// Last server time received by GetTime, in local time; handed to the failure callback when a
    /// later request fails, or DateTime's default if none has succeeded.
    /// </summary>
    private DateTime lastTime;

    private void OnGUI()
    {

    }
    public string GetPlayfabId()
    {
        return PlayFabID;
    }

    /// <summary>
    /// Logs in with the android_id secure setting read through Unity's Java bridge; CreateAccount
    /// makes the first login from a device create the account, which OnLoginSuccess sees as
    /// NewlyCreated.
    /// </summary>
    private void Connect()
    {
        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        var androidUtility = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        var currentActivity = androidUtility.GetStatic<AndroidJavaObject>("currentActivity");


        var contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        var secureSettings = new AndroidJavaClass("android.provider.Settings$Secure");
         string deviceId = secureSettings.CallStatic<string>("getString", contentResolver, "android_id");


        LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            AndroidDeviceId = deviceId,
            CreateAccount = true,
        };


        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
    }

    /// <summary>
    /// Publishes the cached THROPIES value as the Trophies statistic; GetDataFor returns an empty
    /// string before data is cached and int.Parse throws on that, so call this only once the value
    /// holds an integer.
    /// </summary>
    public void UpdateLeaderboardPosition()
    {
        PlayFab.ClientModels.UpdatePlayerStatisticsRequest request = new PlayFab.ClientModels.UpdatePlayerStatisticsRequest();

        PlayFab.ClientModels.StatisticUpdate statisticUpdate = new PlayFab.ClientModels.StatisticUpdate();
        statisticUpdate.StatisticName = "Trophies";
        statisticUpdate.Value = int.Parse(GetDataFor(UserDataEnum.THROPIES));

        List<PlayFab.ClientModels.StatisticUpdate> list = new List<PlayFab.ClientModels.StatisticUpdate>();
        list.Add(statisticUpdate);
        request.Statistics = list;

        PlayFabClientAPI.UpdatePlayerStatistics(request, UpdateUserStatsCallback, SharedErrorCallback);
    }

    void UpdateUserStatsCallback(UpdatePlayerStatisticsResult result)
    {
        Debug.Log("Updated Leaderbord");
    }
    void SharedErrorCallback(PlayFabError error)
    {
        Debug.LogError("FAILED updating");
    }

    /// <summary>
    /// Passes the caller's callbacks straight to PlayFab; playerData is not changed here.
    /// </summary>
    public void UpdateDisplayName(string aName, Action<UpdateUserTitleDisplayNameResult> success, Action<PlayFabError> failure)
    {
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest()
        {
            DisplayName = aName,
        }, success, failure);
    }
    void UpdateUserDisplayNameCallback(UpdateUserTitleDisplayNameResult result)
    {
        GameData.GetInstance().playerData.playerName = result.DisplayName;
    }

    /// <summary>
    /// Starts the upload loop (first SendToPlayfab after 1 s, then every 0.5 s), so the defaults or
    /// fill-ins queued below go out on the following ticks.
    /// </summary>
    private void OnLoginSuccess(LoginResult result)
    {
        InvokeRepeating("SendToPlayfab", 1, .5f);
        PlayFabID = result.PlayFabId;

        // A new account has its defaults queued and counts as connected at once; an existing
        // account counts as connected only when LoadUserData's callback runs.
        if (result.NewlyCreated)
        {
            SetNewUserData();
            hasConnected = true;
        }
        else
        {
            LoadUserData();
            GetAccountInfo();
        }

        // Title data feeds balancing; Update also waits on balancing.hasBeenLoaded before enabling
        // the init objects.
        GetTitleDataRequest titleDataRequest = new GetTitleDataRequest();
        PlayFabClientAPI.GetTitleData(titleDataRequest, resultVal =>
        {
            balancing.Load(resultVal.Data);
        }, error =>
        {
            Debug.Log("Unable to get balancing.");
            Debug.Log(error.ErrorMessage);
        });

        // Clearing first keeps a reconnect from appending a second copy of every catalog entry to
        // the shared lists.
        balancing.itemIds.Clear();
        balancing.itemData.Clear();
        reloadWeapons = true;
        reloadHelmets = true;
        reloadCharms = true;
        reloadSets = true;

        DownloadItemData();

        FenleLio.Singletons.SingletonCreate<GameManager>.Instance.FetchServerTime();
    }

    /// <summary>
    /// Requests each flagged catalog and appends its entries to balancing.itemIds and
    /// balancing.itemData as parallel lists, so itemIds[k] describes itemData[k]. The catalogs load
    /// asynchronously, so their order in the lists follows the order in which the callbacks run.
    /// </summary>
    public void DownloadItemData()
    {
        if (reloadWeapons)
        {
            // Each weapon's CustomData is comma-separated entries of pipe-separated numbers, read
            // as hp|defence|damage|specialMoveDamage; for example "10|2|5|7,12|3|6|8" yields two
            // entries. A field that fails to parse stays 0, since TryParse writes 0 on failure.
            var getCatalogRequest = new GetCatalogItemsRequest { CatalogVersion = "WeaponItems" };
            PlayFabClientAPI.GetCatalogItems(getCatalogRequest, info =>
            {
                for (int i = 0; i < info.Catalog.Count; i++)
                {
                    balancing.itemIds.Add(info.Catalog[i].ItemId);
                    balancing.itemData.Add(new List<BackendBalancing.ItemData>());
                    // Every item's list starts with a default ItemData, so parsed entries begin at
                    // index 1; the example above gives a list of three elements.
                    balancing.itemData[balancing.itemData.Count - 1].Add(new BackendBalancing.ItemData());
                    string[] data = info.Catalog[i].CustomData.Split(',');
                    for (int j = 0; j < data.Length; j++)
                    {
                        string[] itemInfo = data[j].Split('|');
                        var itemData = new BackendBalancing.ItemData();
                        int.TryParse(itemInfo[0], out itemData.hp);
                        int.TryParse(itemInfo[1], out itemData.defence);
                        int.TryParse(itemInfo[2], out itemData.damage);
                        int.TryParse(itemInfo[3], out itemData.specialMoveDamage);
                        balancing.itemData[balancing.itemData.Count - 1].Add(itemData);
                    }
                }
            }, error =>
            {
                // Re-arms the flag so Update calls DownloadItemData again.
                reloadWeapons = true;
            });
        }

        if (reloadHelmets)
        {
            // Helmet entries carry three fields, hp|defence|damage; specialMoveDamage keeps its
            // default.
            var getCatalogRequest = new GetCatalogItemsRequest { CatalogVersion = "HelmetItems" };
            PlayFabClientAPI.GetCatalogItems(getCatalogRequest, info =>
            {
                for (int i = 0; i < info.Catalog.Count; i++)
                {
                    balancing.itemIds.Add(info.Catalog[i].ItemId);
                    balancing.itemData.Add(new List<BackendBalancing.ItemData>());
                    balancing.itemData[balancing.itemData.Count - 1].Add(new BackendBalancing.ItemData());
                    string[] data = info.Catalog[i].CustomData.Split(',');
                    for (int j = 0; j < data.Length; j++)
                    {
                        string[] itemInfo = data[j].Split('|');
                        var itemData = new BackendBalancing.ItemData();
                        int.TryParse(itemInfo[0], out itemData.hp);
                        int.TryParse(itemInfo[1], out itemData.defence);
                        int.TryParse(itemInfo[2], out itemData.damage);
                        balancing.itemData[balancing.itemData.Count - 1].Add(itemData);
                    }
                }
            }, error =>
            {
                reloadHelmets = true;
            });
        }

        if (reloadCharms)
        {
            // The OtherItems catalog is read with the same three-field layout as helmets and goes
            // into the same shared lists.
            var getCatalogRequest = new GetCatalogItemsRequest { CatalogVersion = "OtherItems" };
            PlayFabClientAPI.GetCatalogItems(getCatalogRequest, info =>
            {
                for (int i = 0; i < info.Catalog.Count; i++)
                {
                    balancing.itemIds.Add(info.Catalog[i].ItemId);
                    balancing.itemData.Add(new List<BackendBalancing.ItemData>());
                    balancing.itemData[balancing.itemData.Count - 1].Add(new BackendBalancing.ItemData());
                    string[] data = info.Catalog[i].CustomData.Split(',');
                    for (int j = 0; j < data.Length; j++)
                    {
                        string[] itemInfo = data[j].Split('|');
                        var itemData = new BackendBalancing.ItemData();
                        int.TryParse(itemInfo[0], out itemData.hp);
                        int.TryParse(itemInfo[1], out itemData.defence);
                        int.TryParse(itemInfo[2], out itemData.damage);
                        balancing.itemData[balancing.itemData.Count - 1].Add(itemData);
                    }
                }
            }, error =>
            {
                reloadCharms = true;
            });
        }

        if (reloadSets)
        {
            // Sets go into their own list, which is replaced on every successful load: CustomData
            // lists the member item names, and Description holds the damage, defence and hp
            // bonuses in that order, for example "0.1,0.05,0.2".
            var getCatalogRequest = new GetCatalogItemsRequest { CatalogVersion = "SetItems" };
            PlayFabClientAPI.GetCatalogItems(getCatalogRequest, info =>
            {
                balancing.itemSets.Clear();
                for (int i = 0; i < info.Catalog.Count; i++)
                {
                    var itemSet = new BackendBalancing.ItemSet();
                    itemSet.setName = info.Catalog[i].ItemId;
                    string[] data = info.Catalog[i].CustomData.Split(',');
                    string[] description = info.Catalog[i].Description.Split(',');
                    itemSet.itemNames.AddRangeAbsent(data);
                    // Bonuses are read only when at least three values are present; otherwise they
                    // keep their defaults.
                    if (description.Length >= 3)
                    {
                        float.TryParse(description[0], out itemSet.damageBonus);
                        float.TryParse(description[1], out itemSet.defenceBonus);
                        float.TryParse(description[2], out itemSet.hpBonus);
                    }
                    balancing.itemSets.Add(itemSet);
                }
            }, error =>
            {
                reloadSets = true;
            });
        }

        // Flags are cleared right after the requests are issued; an error callback that runs later
        // sets its own flag again.
        reloadWeapons = false;
        reloadHelmets = false;
        reloadCharms = false;
        reloadSets = false;
    }
    void EnableInitObjects()
    {
        for (int i = 0; i < enableWhenInited.Count; i++)
        {
            if (enableWhenInited[i] != null)
                enableWhenInited[i].SetActive(true);
        }
    }

    /// <summary>
    /// Writes the cache as one semicolon-joined string of alternating keys and values, such as
    /// XP;0;GEMS;12, to BalancingUserData.bytes under persistentDataPath. It replaces the whole
    /// file each time, in the dictionary's key order.
    /// </summary>
    private void SaveUserDataToFile()
    {
        var keys = new List<UserDataEnum>(UserData.Keys);
        string tempString = string.Empty;
        for (int i = 0; i < keys.Count; i++)
        {
            if (i != 0)
                tempString += ";";
            tempString += keys[i] + ";" + UserData[keys[i]];
        }
        File.WriteAllText(Application.persistentDataPath + "/BalancingUserData.bytes", tempString);
    }

    /// <summary>
    /// Stops the upload loop and schedules a reconnect 3 s later through Update; queued values stay
    /// in _playfabRequests for the loop started by the next login.
    /// </summary>
    private void OnLoginFailure(PlayFabError error) //If PlayFab errors for any given reason, alert us.
    {
        CancelInvoke("SendToPlayfab");
        updateTextIn = 3;
        failedToConnect = true;

        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
    }

    /// <summary>
    /// Queues defaults for 21 keys, every key except CHESTCOUNTS and COUNT; forceSend queues them
    /// even if a value is already cached. SendToPlayfab takes ten keys per call, so they leave in
    /// batches of 10, 10 and 1.
    /// </summary>
    public void SetNewUserData()
    {
        var request = new UpdateUserDataRequest()
        {
            Data = new Dictionary<string, string>() {
                { UserDataEnum.XP.ToString(), GetDefaultValue(UserDataEnum.XP) },
                { UserDataEnum.GEMS.ToString(), GetDefaultValue(UserDataEnum.GEMS) },
                { UserDataEnum.GOLD.ToString(), GetDefaultValue(UserDataEnum.GOLD) },
                { UserDataEnum.THROPIES.ToString(), GetDefaultValue(UserDataEnum.THROPIES) },
                { UserDataEnum.INVENTORY.ToString(), GetDefaultValue(UserDataEnum.INVENTORY) },
                { UserDataEnum.CHESTS.ToString(), GetDefaultValue(UserDataEnum.CHESTS) },
                { UserDataEnum.FREE_CHEST.ToString(), GetDefaultValue(UserDataEnum.FREE_CHEST) },
                { UserDataEnum.SELECTED_HERO.ToString(), GetDefaultValue(UserDataEnum.SELECTED_HERO) },
                { UserDataEnum.OWNED_HEROES.ToString(), GetDefaultValue(UserDataEnum.OWNED_HEROES) },
                { UserDataEnum.EQUIPMENT.ToString(), GetDefaultValue(UserDataEnum.EQUIPMENT) },
                { UserDataEnum.AD_BOOST.ToString(), GetDefaultValue(UserDataEnum.AD_BOOST) },
                { UserDataEnum.LAST_TUTORIAL.ToString(), GetDefaultValue(UserDataEnum.LAST_TUTORIAL) },
                { UserDataEnum.HAS_LIKED_FACEBOOK.ToString(), GetDefaultValue(UserDataEnum.HAS_LIKED_FACEBOOK) },
                { UserDataEnum.HERO_PROGRESSION.ToString(), GetDefaultValue(UserDataEnum.HERO_PROGRESSION) },
                { UserDataEnum.DAILY_FIGHTS.ToString(), GetDefaultValue(UserDataEnum.DAILY_FIGHTS) },
                { UserDataEnum.REWARDCHESTS_OPENED.ToString(), GetDefaultValue(UserDataEnum.REWARDCHESTS_OPENED) },
                { UserDataEnum.IS_INGAME.ToString(), GetDefaultValue(UserDataEnum.IS_INGAME) },
                { UserDataEnum.PACKAGES_BOUGHT.ToString(), GetDefaultValue(UserDataEnum.PACKAGES_BOUGHT) },
                { UserDataEnum.DAILY_CHALLENGE.ToString(), GetDefaultValue(UserDataEnum.DAILY_CHALLENGE) },
                { UserDataEnum.ITEM_SCHEDULE.ToString(), GetDefaultValue(UserDataEnum.ITEM_SCHEDULE) },
                { UserDataEnum.DAILY_REWARD.ToString(), GetDefaultValue(UserDataEnum.DAILY_REWARD) },

            }
        };

        SetDataFor(request, true);
    }

    /// <summary>
    /// Copies the title display name and creation time into playerData; errors here are only logged
    /// and do not mark the connection as failed.
    /// </summary>
    private void GetAccountInfo()
    {
        var request = new GetAccountInfoRequest() { PlayFabId = PlayFabID };

        PlayFabClientAPI.GetAccountInfo(request, (result) =>
        {
            GameData.GetInstance().playerData.playerName = result.AccountInfo.TitleInfo.DisplayName;
            GameData.GetInstance().playerData.AccountCreatedTime = result.AccountInfo.TitleInfo.Created;
        }, (error) =>
        {
            Debug.Log("Got error retrieving user display name:");
            Debug.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Fetches the player's user data with no key filter; for an existing account only this success
    /// callback sets hasConnected, and a failure stops the upload loop and leads to a reconnect as
    /// a failed login does.
    /// </summary>
    private void LoadUserData()
    {
        var request = new GetUserDataRequest()
        {
            PlayFabId = PlayFabID,
            Keys = null
        };

        PlayFabClientAPI.GetUserData(request, result =>
        {
            hasConnected = true;
            // An account with no stored data counts as connected but keeps its current cache;
            // nothing is filled in or queued here.
            if (result.Data == null || result.Data.Count == 0)
            {
                Debug.Log("No user data available");
            }
            else
            {
                // Walks every key below COUNT: stored values overwrite the cache, and missing ones
                // are filled through SetDataFor. An empty placeholder was just added, so a missing
                // key with an empty default matches it and is not queued, while one with a value
                // such as GOLD's "100" is queued.
                for (int i = 0; i < (int)UserDataEnum.COUNT; i++)
                {
                    var enumType = (UserDataEnum)i;
                    if (!UserData.ContainsKey(enumType))
                    {
                        UserData.Add(enumType, string.Empty);
                    }

                    if (result.Data.ContainsKey(enumType.ToString()))
                    {
                        UserData[enumType] = result.Data[enumType.ToString()].Value;
                    }
                    else
                    {
                        SetDataFor(enumType, GetDefaultValue(enumType));
                    }
                }

                // The cache is complete at this point, so inventory and chests are rebuilt from it
                // for playerData.
                ExtractInventory(UserData[UserDataEnum.INVENTORY]);
                GameData.GetInstance().playerData.SetOwnedItems(itemIds);
                GameData.GetInstance().playerData.LoadChests(UserData[UserDataEnum.CHESTS], UserData[UserDataEnum.FREE_CHEST]);
                // CHESTCOUNTS is always present after the loop, possibly as an empty string; a
                // null deserialization result leaves ChestRewardCount as it was.
                if (UserData.ContainsKey(UserDataEnum.CHESTCOUNTS))
                {
                    var chestCounts = JsonConvert.DeserializeObject<Dictionary<ChestType, int>>(UserData[UserDataEnum.CHESTCOUNTS]);
                    if (chestCounts != null)
                    {
                        PseudoRandom.ChestRewardCount = chestCounts;
                    }
                }

                // If the stored text is not an integer, TryParse writes 0 into RewardChestsOpened.
                if (UserData.ContainsKey(UserDataEnum.REWARDCHESTS_OPENED))
                    int.TryParse(UserData[UserDataEnum.REWARDCHESTS_OPENED], out GameData.GetInstance().playerData.RewardChestsOpened);
            }
        }, error =>
        {
            CancelInvoke("SendToPlayfab");
            failedToConnect = true;
            Debug.Log(("Got error retrieving user data:"));
            Debug.Log(error.ErrorMessage);
        });
    }

    /// <summary>
    /// Defaults for new accounts and for keys missing from a stored account; every value is a
    /// string because PlayFab user data values are strings.
    /// </summary>
    private string GetDefaultValue(UserDataEnum type)
    {
        switch (type)
        {
            case UserDataEnum.XP:
                return "0";
            case UserDataEnum.GEMS:
                return "12";
            case UserDataEnum.GOLD:
                return "100";
            case UserDataEnum.THROPIES:
                return "1500";
            case UserDataEnum.INVENTORY:
                return string.Empty;
            case UserDataEnum.CHESTS:
                // A run of eight commas, which splits into nine empty comma-separated fields.
                return ",,,,,,,,";
            case UserDataEnum.FREE_CHEST:
                // The free chest falls due one WoodFree chest duration after the current server
                // time; it is stored as the decimal text of DateTime.ToBinary's 64-bit value,
                // which DateTime.FromBinary reads back.
                return (FenleLio.Singletons.SingletonCreate<GameManager>.Instance.GetServerTime() +
                        TimeSpan.FromSeconds(instance.balancing.GetChestDuration(ChestType.WoodFree))).ToBinary().ToString();
            case UserDataEnum.SELECTED_HERO:
                return string.Empty;
            case UserDataEnum.OWNED_HEROES:
                return string.Empty;
            case UserDataEnum.EQUIPMENT:
                return string.Empty;
            case UserDataEnum.AD_BOOST:
                return "0";
            case UserDataEnum.LAST_TUTORIAL:
                return string.Empty;
            case UserDataEnum.HAS_LIKED_FACEBOOK:
                return "0";
            case UserDataEnum.HERO_PROGRESSION:
                return string.Empty;
            case UserDataEnum.DAILY_FIGHTS:
                // JSON defaults come from Unity's JsonUtility applied to new objects, so they
                // reflect those types' field initializers.
                return JsonUtility.ToJson(new BackendBalancing.DailyFight());
            case UserDataEnum.REWARDCHESTS_OPENED:
                return "0";
            case UserDataEnum.IS_INGAME:
                return "0";
            case UserDataEnum.PACKAGES_BOUGHT:
                return string.Empty;
            case UserDataEnum.DAILY_CHALLENGE:
                return JsonUtility.ToJson(new BackendBalancing.DailyChallenge());
            case UserDataEnum.ITEM_SCHEDULE:
                return JsonUtility.ToJson(ItemSchedule.GetScheduleForItemsInShop());
            case UserDataEnum.DAILY_REWARD:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns an empty string for keys not yet cached, for example before LoadUserData has run.
    /// </summary>
    public string GetDataFor(UserDataEnum aItem)
    {
        return UserData.ContainsKey(aItem) ? UserData[aItem] : string.Empty;
    }

    public List<ItemBaseInfo> GetInventoryIds()
    {
        return itemIds;
    }

    /// <summary>
    /// Parses the INVENTORY string, a flat list of id,level,stackCount triples;
    /// "sword,2,1,helm,0,3" gives two items. A non-numeric level or stack count becomes 0, and an
    /// empty string leaves the list empty.
    /// </summary>
    public void ExtractInventory(string rootValue)
    {
        itemIds.Clear();
        if (string.IsNullOrEmpty(rootValue))
            return;
        var parts = rootValue.Split(',');
        for (int i = 0; i < parts.Length; i += 3)
        {
            var item = new ItemBaseInfo();
            item.id = parts[i];
            if (!int.TryParse(parts[i + 1], out item.level))
                item.level = 0;
            if (!int.TryParse(parts[i + 2], out item.stackCount))
                item.stackCount = 0;
            itemIds.Add(item);
        }
    }

    /// <summary>
    /// Does nothing without a success callback; on success lastTime is updated and converted to
    /// local time before it is passed on.
    /// </summary>
    public void GetTime(Action<DateTime> timeCallback, Action<DateTime> failed)
    {
        if (timeCallback != null)
        {
            GetTimeRequest request = new GetTimeRequest();

            PlayFabClientAPI.GetTime(request, result =>
            {
                lastTime = result.Time.ToLocalTime();
                timeCallback(lastTime);
            }, error =>
            {
                if (failed != null)
                {
                    failed(lastTime);
                }
            });
        }

    }

    /// <summary>
    /// Saves inventory to a string.
    /// </summary>
    public void SaveInventory()
    {
        // Serializes playerData.ownedItems with MergeInventory, in ExtractInventory's layout, and
        // queues the result only if it differs from the cached value.
        SetDataFor(UserDataEnum.INVENTORY, MergeInventory(), true);
    }

    /// <summary>
    /// Central write path: updates the cache, optionally rewrites the file and queues the value for
    /// upload. An unchanged value returns early unless forceSend is set, and a key not yet cached
    /// is always written and queued. With GOLD cached as "100", SetDataFor(GOLD, "100") does
    /// nothing, while "150" is saved and queued.
    /// </summary>
    public void SetDataFor(UserDataEnum dataType, string value, bool saveToFile = true, bool forceSend = false)
    {
        if (!UserData.ContainsKey(dataType))
        {
            UserData.Add(dataType, GetDefaultValue(dataType));
        }
        else if (!forceSend && UserData[dataType] == value)
        {
            return;
        }

        UserData[dataType] = value;
        if (saveToFile)
            SaveUserDataToFile();
        // Removing and then adding leaves only the newest value pending per key.
        if (_playfabRequests.ContainsKey(dataType))
        {
            _playfabRequests.Remove(dataType);
        }
        _playfabRequests.Add(dataType, value);
    }

    /// <summary>
    /// Applies a whole request to the cache by matching each string key to an enum name. Unknown
    /// keys are skipped, and the file is written once at the end instead of once per key. With
    /// isOldData, keys that already have a newer pending value are left alone, so a failed batch
    /// does not overwrite later changes.
    /// </summary>
    private void SetDataFor(UpdateUserDataRequest request, bool forceSend = false, bool isOldData = false)
    {
        var userDataTypes = Enum.GetValues(typeof(UserDataEnum)).Cast<UserDataEnum>().ToList();
        foreach (var pair in request.Data)
        {
            if (userDataTypes.Contains(k => k.ToString() == pair.Key))
            {
                var userData = userDataTypes.FirstOrDefault(k => k.ToString() == pair.Key);
                if (isOldData && _playfabRequests.ContainsKey(userData))
                {
                    continue;
                }
                SetDataFor(userData, pair.Value, false, forceSend);
            }
        }
        SaveUserDataToFile();
    }

    /// <summary>
    /// Sends the trophy count as a string to the UpdateTrophies cloud script; the local THROPIES
    /// cache is not touched, and callback only reports whether the call succeeded.
    /// </summary>
    public void SetDataForTrophies(int value, Action<bool> callback = null)
    {
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "UpdateTrophies", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new { trophies = value.ToString() }, // The parameter provided to the function
            GeneratePlayStreamEvent = true,
        };

        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            if (callback != null)
            {
                callback(true);
            }
        }, error =>
        {
            if (callback != null)
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Builds the INVENTORY string from playerData.ownedItems as id,level,stackCount triples; an
    /// empty list gives an empty string.
    /// </summary>
    public string MergeInventory()
    {
        var items = GameData.GetInstance().playerData.ownedItems;
        var tempString = string.Empty;
        for (int i = 0; i < items.Count; i++)
        {
            if (tempString.Length != 0)
                tempString += ",";
            tempString += items[i].Id;
            tempString += "," + items[i].level;
            tempString += "," + items[i].stackCount;
        }

        return tempString;
    }

    /// <summary>
    /// Counts sends since the last success; it is reset on success or when a batch is given up.
    /// </summary>
    private int _playfabUpdateAttempts = 0;

    /// <summary>
    /// Runs every 0.5 s after login. It snapshots the queue, sends at most ten keys in one
    /// UpdateUserData call and puts the rest back for later ticks, so 23 pending keys go out as 10,
    /// 10 and 3 over three ticks.
    /// </summary>
    private void SendToPlayfab()
    {
        if (_playfabRequests.Count == 0)
            return;


        var sendList = new Dictionary<UserDataEnum, string>(_playfabRequests);
        _playfabRequests.Clear();
        var singleRequest = new UpdateUserDataRequest() { Data = new Dictionary<string, string>() };
        var maxRequests = 10;
        var sent = new List<UserDataEnum>();
        foreach (var request in sendList)
        {
            if (singleRequest.Data.ContainsKey(request.Key.ToString()))
                continue;
            singleRequest.Data.Add(request.Key.ToString(), request.Value);
            sent.Add(request.Key);
            maxRequests--;
            if (maxRequests == 0)
                break;
        }

        foreach (var item in sent)
        {
            sendList.Remove(item);
        }

        foreach (var item in sendList)
        {
            _playfabRequests.Add(item.Key, item.Value);
        }

        sent.Clear();
        sendList.Clear();

        // With isFakeConnected set, the batch is still taken off the queue but nothing is sent;
        // the cache and the file keep the values.
        if (!isFakeConnected)
        {
            _playfabUpdateAttempts++;
            PlayFabClientAPI.UpdateUserData(singleRequest, result =>
            {
                GameEventsManager.PlayfabUpdated(true);
                _playfabUpdateAttempts = 0;
            }
            , error =>
            {
                GameEventsManager.PlayfabUpdated(false);
                // On failure the batch returns to the queue through SetDataFor with isOldData,
                // which skips keys changed since. Once the counter reaches five, the batch is
                // dropped and the count starts over.
                if (_playfabUpdateAttempts < 5)
                {
                    SetDataFor(singleRequest, true, true);
                }
                else
                {
                    _playfabUpdateAttempts = 0;
                }


                Debug.LogError("Could not send update request to playfab. Update contains: ");
                foreach (var item in singleRequest.Data)
                {
                    Debug.LogError("key: " + item.Key + ", value: " + item.Value);
                }
            });
        }

        // The file is rewritten on each tick that had pending data, whether or not the send
        // succeeds.
        SaveUserDataToFile();
    }
}
