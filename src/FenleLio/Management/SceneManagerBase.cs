/*
 * Base for per-scene managers. Subclasses override InitializeScene and EnteredScene. OnLoadedScene
 * and OnEnteredScene call these only when the scene reported to them matches this component's
 * sceneName. Awake catches a session that started directly in a gameplay scene: it records that
 * scene as the override target, destroys every other object and loads build index 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenleLio.Loading;
using FenleLio.Singletons;
using FenleLio.TextLocalization;
using FenleLio.UI;

namespace FenleLio.Management
{
    public class SceneManagerBase : SingletonScene<SceneManagerBase>
    {
        public SceneName sceneName;

        /// <summary>
        /// The base versions throw, so every subclass must override both methods and must not call
        /// base.
        /// </summary>
        public virtual void InitializeScene()
        {
            throw new NotImplementedException("You must implement InitializeScene in the child class!");
        }

        public virtual void EnteredScene()
        {
            throw new NotImplementedException("You must implement EnteredScene in the child class!");
        }

        public override void Awake()
        {
            base.Awake();

            if (!PreloaderScene.isInitialized)
            {
                // This cast assumes SceneName values line up with build indices.
                SceneName activeScene = (SceneName)(SceneManager.GetActiveScene().buildIndex);

                LoadingController.OverrideScene = (int)activeScene;

                // Every other GameObject in the loaded scenes is destroyed; this manager's own
                // object is kept.
                GameObject[] gos = FindObjectsOfType<GameObject>();

                foreach (GameObject go in gos)
                {
                    if (go != gameObject && go != null)
                    {
                        Destroy(go);
                    }
                }

                // When the active scene is already the preloader, no reload is started here.
                if (activeScene != SceneName.Preloader)
                {
                    SceneManager.LoadScene((int)SceneName.Preloader);
                }

            }
        }

        /// <summary>
        /// On a mismatch this only logs an error, and InitializeScene is not called.
        /// </summary>
        public void OnLoadedScene(SceneName currentScene)
        {
            if (currentScene == sceneName)
            {
                InitializeScene();
            }
            else
            {
                Debug.LogError(name + " is in incorrect scene! " + currentScene + " != " + sceneName, gameObject);
            }
        }

        public void OnEnteredScene(SceneName currentScene)
        {
            if (currentScene == sceneName)
            {
                EnteredScene();
            }
            else
            {
                Debug.LogError(name + " is in incorrect scene! " + currentScene + " != " + sceneName, gameObject);
            }
        }
    }
}
