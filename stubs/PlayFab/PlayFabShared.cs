// Stand-in for PlayFab (client SDK settings, errors and the JSON helper).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PlayFab
{
    /// <summary>
    /// Plain settings and error data, and the JSON helper wraps Newtonsoft, so untyped parsing
    /// gives JObject/JArray, not SimpleJson's JsonObject and JsonArray.
    /// </summary>
    public static class PlayFabSettings { public static string TitleId; }

    public enum PlayFabErrorCode
    {
        Success = 0, Unknown = 1, InvalidParams = 1000, AccountNotFound = 1001, InvalidReceipt = 1021,
        NameNotAvailable = 1049, NotAuthenticated = 1074, CloudScriptNotFound = 1136
    }

    public class PlayFabError
    {
        public string ApiEndpoint, HttpStatus, ErrorMessage;
        public int HttpCode;
        public PlayFabErrorCode Error;
        public Dictionary<string, List<string>> ErrorDetails;

        public string GenerateErrorReport()
        {
            var lines = (ErrorDetails ?? new Dictionary<string, List<string>>()).SelectMany(d => d.Value.Select(m => "\n" + d.Key + ": " + m));
            return ApiEndpoint + ": " + ErrorMessage + string.Concat(lines);
        }
    }
}

namespace PlayFab.Json
{
    public static class PlayFabSimpleJson
    {
        public static string SerializeObject(object json) => JsonConvert.SerializeObject(json);
        public static object DeserializeObject(string json) => JsonConvert.DeserializeObject(json);
        public static T DeserializeObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
