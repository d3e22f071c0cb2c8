/*
 * The scenes of the build, as Unity's scene files would hold them. Scene 0 (the preloader) holds
 * PlayFabHandler and the PreloaderScene object, inactive until PlayFabHandler enables it. Every
 * other scene is the prefab Resources/Scenes/<SceneName> (its SceneManagerBase and SceneResources)
 * plus, for the fight, the prefabs under Resources/Scenes/<SceneName>/.
 */
using System;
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
            StandIn.RegisterScene(0, SceneName.Preloader.ToString(), BuildPreloader);
            foreach (SceneName scene in new[] { SceneName.LoadingScene, SceneName.MenuScene, SceneName.GameScene, SceneName.HeroScene, SceneName.ShopScene, SceneName.InGameScene })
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
            PlayFabHandler handler = new GameObject("PlayFabHandler").AddComponent<PlayFabHandler>();
            handler.enableWhenInited.Add(preloader);
        }

        static void Build(string name)
        {
            GameObject scene = Resources.Load<GameObject>("Scenes/" + name);
            if (scene != null)
                UnityEngine.Object.Instantiate(scene).name = name;
        }
    }
}
