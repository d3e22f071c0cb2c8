/*
 * The scenes of the build, as Unity's scene files would hold them. Scene 0 (the preloader) holds
 * PlayFabHandler, the ChestManager (Resources/ChestManager, awake before PlayFabHandler loads the
 * chests into it), the PreloaderScene object, inactive until PlayFabHandler enables it, and the
 * NetworkConnection (with its PhotonView) that lives on. Every other scene is the prefab
 * Resources/Scenes/<SceneName> (its SceneManagerBase and SceneResources); the fight scene also gets
 * the fight's objects. The process's default web proxy is the connectivity-check stand-in, as this
 * machine's way out.
 */
using System.Net;
using FenleLio.Loading;
using FenleLio.Management;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            WebRequest.DefaultWebProxy = new WebProxy(ConnectivityCheck.Start());
            StandIn.RegisterScene(0, SceneName.Preloader.ToString(), BuildPreloader);
            StandIn.RegisterScene((int)SceneName.InGameScene, SceneName.InGameScene.ToString(), BuildInGame);
            foreach (SceneName scene in new[] { SceneName.LoadingScene, SceneName.MenuScene, SceneName.GameScene, SceneName.HeroScene, SceneName.ShopScene })
            {
                string name = scene.ToString();
                StandIn.RegisterScene((int)scene, name, () => Build(name));
            }
            SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Scene loaded: " + scene.name);
        }

        static void BuildPreloader()
        {
            GameObject preloader = new GameObject("PreloaderScene");
            preloader.SetActive(false);
            preloader.AddComponent<PreloaderScene>();
            GameObject chests = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ChestManager"));
            chests.name = "ChestManager";
            PlayFabHandler handler = new GameObject("PlayFabHandler").AddComponent<PlayFabHandler>();
            handler.enableWhenInited.Add(preloader);
            GameObject network = new GameObject("NetworkConnection");
            network.AddComponent<NetworkConnection>().pv = network.AddComponent<PhotonView>();
        }

        /// <summary>
        /// The fight: InGameManager (it makes its two fighters) with the Tutorial (Resources/Tutorial),
        /// the TimeLine with its debug view, InputManager with its gesture signs, the emojis (Resources/EmojiSelector).
        /// </summary>
        static void BuildInGame()
        {
            Build(SceneName.InGameScene.ToString());
            InGameManager manager = new GameObject("InGameManager").AddComponent<InGameManager>();
            manager.tutorial = UnityEngine.Object.Instantiate(Resources.Load<Tutorial>("Tutorial"));
            manager.tutorial.OnShowPopup.AddListener(manager.tutorial.GetComponent<TutorialPopup>().ShowTutorial);
            TimeLine timeLine = new GameObject("TimeLine").AddComponent<TimeLine>();
            new GameObject("TimeLineView").transform.SetParent(timeLine.transform);
            InputManager input = new GameObject("InputManager").AddComponent<InputManager>();
            for (int i = 0; i < 5; i++)
                input.Signs.Add(Child(input.transform, "Sign" + i));
            for (int i = 0; i < 2; i++)
                input.SpecialSigns.Add(Child(input.transform, "SpecialSign" + i));
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("EmojiSelector")).name = "EmojiSelector";
        }

        static GameObject Child(Transform parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent);
            return child;
        }

        static void Build(string name)
        {
            GameObject scene = Resources.Load<GameObject>("Scenes/" + name);
            if (scene != null)
                UnityEngine.Object.Instantiate(scene).name = name;
        }
    }
}
