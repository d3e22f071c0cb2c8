// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by the builders the host registers
// through StandIn.RegisterScene. A load asked for during a frame happens at its end, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public int handle, buildIndex;
        public string name;
        public bool loaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int id;
        internal Scene(int handle) { id = handle; }
        SceneData Data { get { return SceneManager.Data(id); } }
        public int buildIndex { get { return Data?.buildIndex ?? -1; } }
        public string name { get { return Data?.name; } }
        public bool isLoaded { get { return Data != null && Data.loaded; } }
        public static bool operator ==(Scene a, Scene b) { return a.id == b.id; }
        public static bool operator !=(Scene a, Scene b) { return a.id != b.id; }
        public bool Equals(Scene other) { return id == other.id; }
        public override bool Equals(object o) { return o is Scene s && s.id == id; }
        public override int GetHashCode() { return id; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<int, KeyValuePair<string, Action>> registered = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<KeyValuePair<int, LoadSceneMode>> pending = new List<KeyValuePair<int, LoadSceneMode>>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static SceneData active;
        static int lastHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        internal static SceneData Data(int handle) { return scenes.TryGetValue(handle, out SceneData d) ? d : null; }
        internal static int ActiveHandle { get { return active.handle; } }

        internal static void Register(int buildIndex, string name, Action build) { registered[buildIndex] = new KeyValuePair<string, Action>(name, build); }

        public static Scene GetActiveScene() { return new Scene(active.handle); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Known(sceneBuildIndex)) return;
            // Outside a frame step or a scene build, the load runs at once, so the new scene and
            // its sceneLoaded call exist when LoadScene returns. In Unity, a LoadScene call never
            // completes before the next frame.
            if (Engine.inStep || Engine.building != null) pending.Add(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
            else Load(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Known(sceneBuildIndex)) return null;
            var op = new AsyncOperation();
            op.activate = () => Load(sceneBuildIndex, mode);
            loading.Add(op);
            return op;
        }

        static int IndexOf(string name)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> r in registered) if (r.Value.Key == name) return r.Key;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return int.MinValue;
        }

        static bool Known(int index)
        {
            if (registered.ContainsKey(index)) return true;
            if (index != int.MinValue) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in loaded.ToArray()) Unload(old);
            var s = new SceneData { handle = ++lastHandle, buildIndex = buildIndex, name = registered[buildIndex].Key, loaded = true };
            scenes[s.handle] = s;
            loaded.Add(s);
            if (mode == LoadSceneMode.Single) active = s;
            Engine.Build(s, registered[buildIndex].Value);
            Raise(sceneLoaded, h => h(new Scene(s.handle), mode));
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && !g.asset && g.sceneHandle == s.handle) Engine.DestroyNow(g);
            s.loaded = false;
            loaded.Remove(s);
        }

        static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (Delegate d in handlers.GetInvocationList()) Engine.Try(() => call((T)d));
        }

        // End of a frame: loads asked for during it, then one step of the first async load (0.3, 0.6, 0.9, then done).
        internal static void EndOfFrame()
        {
            while (pending.Count > 0)
            {
                KeyValuePair<int, LoadSceneMode> p = pending[0];
                pending.RemoveAt(0);
                Load(p.Key, p.Value);
            }
            if (loading.Count == 0) return;
            AsyncOperation op = loading[0];
            if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
            else if (op.allowSceneActivation)
            {
                loading.RemoveAt(0);
                op.activate();
                op.Finish();
            }
        }

        internal static void Reset()
        {
            registered.Clear(); scenes.Clear(); loaded.Clear(); pending.Clear(); loading.Clear();
            sceneLoaded = null;
            active = new SceneData { handle = ++lastHandle, buildIndex = -1, name = "", loaded = true };
            scenes[active.handle] = active;
            loaded.Add(active);
            scenes[DontDestroyHandle] = new SceneData { handle = DontDestroyHandle, buildIndex = -1, name = "DontDestroyOnLoad", loaded = true };
        }
    }
}
