/*
 * Begins a test behind the game screen's signature check (../shared/BEHIND.md): a returning
 * player's data folder, the host's scenes in process up to Game_Main, whose check asks to quit;
 * then frames and typed commands go on from there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using FenleLio.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public sealed class Behind : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-behind-" + Guid.NewGuid().ToString("N"));
        /// <summary>What the game printed.</summary>
        public readonly StringWriter Log = new StringWriter();
        readonly TextWriter console = Console.Out;

        /// <summary>A returning player (a hero, played matches, a name, today's daily reward claimed) with the given user data ("KEY", "value" pairs) on the game screen.</summary>
        public Behind(params string[] userData) : this(userData, true) { }

        /// <summary>A new player, in the tutorial fight.</summary>
        public static Behind NewPlayer() => new Behind(null, false);

        Behind(string[] userData, bool returning)
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            Console.SetOut(Log);
            Start();
            Run(3f);
            if (!returning)
                return;
            JObject accounts = Accounts();
            JObject account = (JObject)((JProperty)accounts.First).Value;
            account["DisplayName"] = "Tester";
            JObject data = (JObject)account["Data"];
            data["OWNED_HEROES"]["Value"] = "JackieChan";
            data["HERO_PROGRESSION"]["Value"] = "{\"heroes\":[{\"heroId\":\"JackieChan\",\"playedBattles\":3,\"wonBattles\":2}]}";
            // claimed today's daily reward an hour ago, so that it does not pop up
            data["DAILY_REWARD"] = new JObject { ["Value"] = "{\"LastClaimed\":" + DateTime.Now.AddHours(-1).ToBinary() + ",\"ClaimedRewards\":1}" };
            for (int i = 0; i + 1 < userData.Length; i += 2)
                data[userData[i]] = new JObject { ["Value"] = userData[i + 1] };
            File.WriteAllText(AccountsFile, accounts.ToString());
            Restart();
        }

        /// <summary>Starts the game again on the stored data, up to the game screen and its check.</summary>
        public void Restart()
        {
            Start();
            ReachGameScreen();
        }

        /// <summary>Steps frames until the game screen opens and its check asks to quit.</summary>
        public void ReachGameScreen()
        {
            for (int i = 0; i < 300 && !IsOpen("Game_Main"); i++)
                StandIn.Step(Host.Program.FrameTime);
            Assert.True(IsOpen("Game_Main"));
            Assert.True(StandIn.QuitRequested);
            Run(0.5f);
        }

        // What the game keeps in static fields, as a new process has it: plain values as first set,
        // collections as first made, objects, events and persistent values unset (they are
        // made again on first use).
        static readonly Dictionary<FieldInfo, object> statics = FirstStatics();

        static Dictionary<FieldInfo, object> FirstStatics()
        {
            var first = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(GameData).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    if (typeof(UnityEngine.Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)
                        || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(FenleLio.Data.PersistentData<>))
                        first[f] = null;
                    else if (ft.IsValueType || ft == typeof(string))
                    {
                        RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        first[f] = f.GetValue(null);
                    }
                    else if (typeof(System.Collections.ICollection).IsAssignableFrom(ft) && !ft.IsArray)
                    {
                        RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        object made = f.GetValue(null);
                        object copy = made == null ? null : Activator.CreateInstance(made.GetType(), made);
                        first[f] = copy == null ? null : new Func<object>(() => Activator.CreateInstance(copy.GetType(), copy));
                    }
                }
            }
            return first;
        }

        /// <summary>Starts the game on the stored data, as a new process: scene 0 loads.</summary>
        public static void Start()
        {
            foreach (KeyValuePair<FieldInfo, object> f in statics)
                f.Key.SetValue(null, f.Value is Func<object> make ? make() : f.Value);
            StandIn.Reset();
            Host.Scenes.Register();
            SceneManager.LoadScene(0);
        }

        public void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += Host.Program.FrameTime)
                StandIn.Step(Host.Program.FrameTime);
        }

        public static readonly string Punch = "InputManager.SendShape LineH 90 swipe";

        /// <summary>In a fight: the given gestures, then punches to the fight's end, then back to the game screen.</summary>
        public void Fight(params string[] first)
        {
            foreach (string swipe in first)
            {
                Type(swipe);
                Run(2f);
            }
            for (int i = 0; i < 100 && !IsOpen("InGame_FightEnd"); i++)
            {
                Type(Punch);
                Run(1f);
            }
            Run(3f);
            Type("Menu_Reward.ClickedClose");
            Type("InGame_FightEnd.ClickedBackToMenu");
            ReachGameScreen();
        }

        /// <summary>Taps the chest on Menu_RewardOpen until every reward is out and the panel closes.</summary>
        public void OpenAllRewards()
        {
            for (int i = 0; i < 20 && IsOpen("Menu_RewardOpen"); i++)
            {
                Type("Menu_RewardOpen.ClickedOpenChest");
                Run(1f);
            }
            Assert.False(IsOpen("Menu_RewardOpen"));
        }

        /// <summary>A typed command, as the host takes it.</summary>
        public object Type(string line) => Host.Program.Execute(line);

        public static bool IsOpen(string panel)
        {
            CanvasController canvas = UnityEngine.Object.FindObjectOfType<CanvasController>();
            return canvas != null && canvas.IsPanelActive(panel);
        }

        public static PlayerData Player => GameData.GetInstance().playerData;

        public string AccountsFile => Path.Combine(DataPath, "playfab.json");

        public JObject Accounts() => JObject.Parse(File.ReadAllText(AccountsFile));

        /// <summary>The value the PlayFab stand-in stored under key for this player.</summary>
        public string Stored(string key) => (string)((JProperty)Accounts().First).Value["Data"][key]?["Value"];

        public void Dispose()
        {
            Console.SetOut(console);
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
