// Stand-in for PlayFab (PlayFabClientAPI): an in-process game server. Accounts (by Android device id) with their
// user data, title display name and statistics live in playfab.json under Application.persistentDataPath; title
// data and item catalogs are the server configuration in PlayFab/TitleData.json and PlayFab/Catalogs.json beside
// the build. The server does its work at the call; the answer reaches the game on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;
using Accounts = System.Collections.Generic.Dictionary<string, PlayFab.PlayFabClientAPI.Account>;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        internal class Account
        {
            public string DeviceId, DisplayName;
            public DateTime Created;
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        class Failure : Exception
        {
            public readonly PlayFabErrorCode Code; public readonly Dictionary<string, List<string>> Details;
            public Failure(PlayFabErrorCode code, string message, string field = null, string detail = null) : base(message)
            {
                Code = code;
                if (field != null) Details = new Dictionary<string, List<string>> { { field, new List<string> { detail } } };
            }
        }

        static string me; // PlayFabId of the logged-in player

        static string StorePath => Path.Combine(Application.persistentDataPath, "playfab.json");
        static Accounts Load() => File.Exists(StorePath) ? JsonConvert.DeserializeObject<Accounts>(File.ReadAllText(StorePath)) ?? new Accounts() : new Accounts();
        static void Save(Accounts accounts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(accounts, Formatting.Indented));
        }
        static JObject Config(string name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "PlayFab", name);
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        static void Call<T>(Func<Accounts, Account, T> work, Action<T> ok, Action<PlayFabError> fail, bool anonymous = false, [CallerMemberName] string api = null)
        {
            T result = default; PlayFabError error = null;
            try
            {
                var accounts = Load();
                Account self = null;
                if (!anonymous && (me == null || !accounts.TryGetValue(me, out self))) throw new Failure(PlayFabErrorCode.NotAuthenticated, "Not logged in");
                result = work(accounts, self);
                Debug.Log("PlayFab: " + api + (result is LoginResult login ? (login.NewlyCreated ? " created new account " : " logged in account ") + login.PlayFabId : ""));
            }
            catch (Failure f)
            {
                error = new PlayFabError { ApiEndpoint = "/Client/" + api, HttpCode = 400, HttpStatus = "BadRequest", Error = f.Code, ErrorMessage = f.Message, ErrorDetails = f.Details };
            }
            StandIn.Later(() =>
            {
                if (error == null) ok?.Invoke(result);
                else if (fail != null) fail(error);
                else Debug.LogError(error.GenerateErrorReport());
            });
        }

        static List<PlayerLeaderboardEntry> Ranking(Accounts accounts, string statistic, string alwaysIn)
        {
            return accounts.Where(a => a.Value.Statistics.ContainsKey(statistic) || a.Key == alwaysIn)
                .OrderByDescending(a => a.Value.Statistics.GetValueOrDefault(statistic))
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.Key, DisplayName = a.Value.DisplayName, StatValue = a.Value.Statistics.GetValueOrDefault(statistic), Position = i })
                .ToList();
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // request.TitleId and PlayFabSettings.TitleId are never read, so a login succeeds with
            // no title id set, which PlayFab requires.
            Call((accounts, _) =>
            {
                if (string.IsNullOrEmpty(request.AndroidDeviceId)) throw new Failure(PlayFabErrorCode.InvalidParams, "Invalid input parameters", "AndroidDeviceId", "The AndroidDeviceId field is required.");
                var id = accounts.FirstOrDefault(a => a.Value.DeviceId == request.AndroidDeviceId).Key;
                if (id == null)
                {
                    if (request.CreateAccount != true) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                    id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                    accounts[id] = new Account { DeviceId = request.AndroidDeviceId, Created = DateTime.UtcNow };
                    Save(accounts);
                    return new LoginResult { PlayFabId = id, NewlyCreated = true };
                }
                return new LoginResult { PlayFabId = id };
            }, result => { me = result.PlayFabId; resultCallback?.Invoke(result); }, errorCallback, true);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                var id = string.IsNullOrEmpty(request.PlayFabId) ? me : request.PlayFabId;
                if (!accounts.TryGetValue(id, out var a)) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = id, Created = a.Created, TitleInfo = new UserTitleInfo { DisplayName = a.DisplayName, Created = a.Created } } };
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                var id = string.IsNullOrEmpty(request.PlayFabId) ? me : request.PlayFabId;
                if (!accounts.TryGetValue(id, out var a)) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                var data = id == me ? a.Data : new Dictionary<string, UserDataRecord>(); // all data is private: others see none
                return new GetUserDataResult { Data = data.Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value) };
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                foreach (var d in request.Data ?? new Dictionary<string, string>())
                    if (d.Value == null) self.Data.Remove(d.Key);
                    else self.Data[d.Key] = new UserDataRecord { Value = d.Value, LastUpdated = DateTime.UtcNow };
                Save(accounts);
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) => new GetTitleDataResult
            {
                Data = Config("TitleData.json").Properties().Where(p => request.Keys == null || request.Keys.Contains(p.Name))
                    .ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None))
            }, resultCallback, errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // A null CatalogVersion reads the empty-named entry of Catalogs.json, and an unlisted
            // version gives an empty catalog; PlayFab uses the title's primary catalog when no
            // version is named.
            Call((accounts, self) => new GetCatalogItemsResult
            {
                Catalog = Config("Catalogs.json")[request.CatalogVersion ?? ""]?.ToObject<List<CatalogItem>>() ?? new List<CatalogItem>()
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
        }

        // The title's cloud script: UpdateTrophies adds FunctionParameter.trophies to the player's THROPIES user
        // data and sets the Trophies statistic (the leaderboard) to the new total.
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                var result = new ExecuteCloudScriptResult { FunctionName = request.FunctionName };
                if (request.FunctionName != "UpdateTrophies")
                {
                    result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + request.FunctionName + " was found to execute" };
                    return result;
                }
                var arg = request.FunctionParameter == null ? null : JObject.FromObject(request.FunctionParameter)["trophies"];
                if (arg == null || !int.TryParse(arg.ToString(), out var added))
                {
                    result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = "trophies is not a number" };
                    return result;
                }
                self.Data.TryGetValue("THROPIES", out var record);
                int.TryParse(record?.Value, out var trophies);
                trophies += added;
                self.Data["THROPIES"] = new UserDataRecord { Value = trophies.ToString(), LastUpdated = DateTime.UtcNow };
                self.Statistics["Trophies"] = trophies;
                Save(accounts);
                result.FunctionResult = trophies;
                return result;
            }, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                // Each value simply replaces the stored one. PlayFab instead applies the
                // aggregation the title sets for each statistic, such as sum or max, and takes
                // client-posted statistics only if the title allows it.
                foreach (var s in request.Statistics ?? new List<StatisticUpdate>()) self.Statistics[s.StatisticName] = s.Value;
                Save(accounts);
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) => new GetLeaderboardResult
            {
                Leaderboard = Ranking(accounts, request.StatisticName, null).Skip(request.StartPosition).Take(Math.Min(request.MaxResultsCount ?? 10, 100)).ToList()
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                var id = string.IsNullOrEmpty(request.PlayFabId) ? me : request.PlayFabId;
                if (!accounts.ContainsKey(id)) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                var all = Ranking(accounts, request.StatisticName, id);
                int max = Math.Min(request.MaxResultsCount ?? 10, 100), at = all.FindIndex(e => e.PlayFabId == id);
                return new GetLeaderboardAroundPlayerResult { Leaderboard = all.Skip(Math.Max(0, Math.Min(at - max / 2, all.Count - max))).Take(max).ToList() };
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) =>
            {
                var name = request.DisplayName;
                if (name == null || name.Length < 3 || name.Length > 25)
                    throw new Failure(PlayFabErrorCode.InvalidParams, "Invalid input parameters", "DisplayName", "The field DisplayName must be a string with a minimum length of 3 and a maximum length of 25.");
                if (accounts.Any(a => a.Key != me && string.Equals(a.Value.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
                    throw new Failure(PlayFabErrorCode.NameNotAvailable, "Name not available");
                self.DisplayName = name;
                Save(accounts);
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            }, resultCallback, errorCallback);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call((accounts, self) => request.ReceiptJson != null && request.Signature == Prime31.GoogleIAB.StandInSignature(request.ReceiptJson)
                ? new ValidateGooglePlayPurchaseResult() : throw new Failure(PlayFabErrorCode.InvalidReceipt, "Invalid receipt"), resultCallback, errorCallback);
        }
    }
}
