/*
 * Runs the host (the start) as a player would: a fresh process with its own data folder, typed
 * input lines, and what it prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Tests
{
    public sealed class HostRun : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        public string Play(params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            start.Environment["GAME_DATA_PATH"] = DataPath;
            using Process process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", lines) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + error.Result;
        }

        public string AccountsFile => Path.Combine(DataPath, "playfab.json");

        /// <summary>The PlayFab stand-in's stored accounts, and the user data of the first (this device's).</summary>
        public JObject ReadAccounts() => JObject.Parse(File.ReadAllText(AccountsFile));

        public static JObject UserData(JObject accounts) => (JObject)((JProperty)accounts.First).Value["Data"];

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
