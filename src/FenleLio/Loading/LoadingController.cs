/*
 * Moves the game between scenes behind a loading or splash screen, with fades and a progress
 * slider. The static entry points start coroutines on the singleton instance, and each coroutine
 * redirects the target scene, loads it and raises the entered-scene event. The target is
 * redirected through a stored one-time override and remembered as the last scene opened. Every
 * scene load reported by SceneManager is passed on to the canvas and sound managers and to
 * loaded-scene listeners. Initialize, run from Awake, must create the two persistent values before
 * LastSceneOpen or OverrideScene is read.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FenleLio.Singletons;
using FenleLio.UI;
using FenleLio.Data;
using FenleLio.Audio;

namespace FenleLio.Loading
{
    public class LoadingController : SingletonLoad<LoadingController>
    {
        [SerializeField] private UI_Fade fade;
        [SerializeField] private GameObject loadingScene;
        [SerializeField] private GameObject splashScene;
        [SerializeField] private Slider loadSlider;
        
        /// <summary>
        /// The active scene's build index is cast straight to SceneName, so the enum's values must
        /// match build indices.
        /// </summary>
        public static SceneName CurrentScene
        {
            get
            {
                return (SceneName)SceneManager.GetActiveScene().buildIndex;
            }
        }
        
        public static SceneName LastSceneOpen
        {
            get
            {
                return (SceneName)lastScene.value;
            }
            set
            {
                lastScene.value = (int)value;
            }
        }

        /// <summary>
        /// A value below zero means no override; the load coroutines use a value of zero or more
        /// once and then reset it to -1.
        /// </summary>
        public static int OverrideScene
        {
            get
            {
                return overrideScene.value;
            }
            set
            {
                overrideScene.value = value;
            }
        }
        
        /// <summary>
        /// These are static multicast delegates, so subscriptions outlive scene changes and are
        /// shared by every caller.
        /// </summary>
        private static Action<SceneName> OnEnteredScene;
        private static Action<SceneName> OnLoadedScene;

        /// <summary>
        /// Seconds, measured with Time.time from the start of a load coroutine; a load that
        /// finishes early waits out the rest frame by frame.
        /// </summary>
        public float minimumLoadDuration = 0.5f;

        public static void AddOnEnteredSceneCallback(Action<SceneName> action)
        {
            OnEnteredScene += action;
        }

        public static void RemoveOnEnteredSceneCallback(Action<SceneName> action)
        {
            OnEnteredScene -= action;
        }
        
        public static void AddOnLoadedSceneCallback(Action<SceneName> action)
        {
            OnLoadedScene += action;
        }

        public static void RemoveOnLoadedSceneCallback(Action<SceneName> action)
        {
            OnLoadedScene -= action;
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += DidLevelLoaded;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= DidLevelLoaded;
        }
        
        /// <summary>
        /// Loads without any fade-in or fade-out. forceEnableUI only adds a forced fade-on before
        /// the loading screen is shown, forced off with it. A passed callback is added to OnEnteredScene, so it also
        /// runs on later loads until it is removed with RemoveOnEnteredSceneCallback.
        /// </summary>
        public static void LoadSceneNow(SceneName sceneName, Action<SceneName> onEnteredScene = null, bool forceEnableUI = false)
        {
            Instance.loadSlider.value = 0;

            if (onEnteredScene != null)
                OnEnteredScene += onEnteredScene;

            if (!forceEnableUI)
            {
                Instance.loadingScene.gameObject.SetActive(true);

                // The int cast selects the private coroutine overload rather than this static
                // method.
                Instance.StartCoroutine(Instance.LoadSceneNow((int)sceneName));
            }
            else
            {
                Instance.fade.ForceOn();

                Instance.loadingScene.gameObject.SetActive(true);

                Instance.StartCoroutine(Instance.LoadSceneNow((int)sceneName));
            }
        }

        /// <summary>
        /// Without forceEnableUI the screen fades out, the loading screen is switched on behind the
        /// fade, and it fades back in before loading starts. With forceEnableUI the fade is forced
        /// on at once and only the fade-in runs.
        /// </summary>
        public static void LoadScene(SceneName sceneName, Action<SceneName> onEnteredScene = null, bool forceEnableUI = false)
        {
            Instance.loadSlider.value = 0;
            
            if (onEnteredScene != null)
                OnEnteredScene += onEnteredScene;

            
            if (!forceEnableUI)
            {
                Instance.fade.Show(delegate {
                    Instance.loadingScene.gameObject.SetActive(true);

                    Instance.fade.Hide(delegate {
                        Instance.StartCoroutine(Instance.LoadScene((int)sceneName));
                    });
                });
            }
            else
            {
                Instance.fade.ForceOn();
                
                Instance.loadingScene.gameObject.SetActive(true);

                Instance.fade.Hide(delegate {
                    Instance.StartCoroutine(Instance.LoadScene((int)sceneName));
                });
            }
        }

        public static void StartupScene(SceneName sceneName)
        {
            Instance.StartCoroutine(Instance.StartupScene((int)sceneName));
        }

        /// <summary>
        /// Canvas and sound managers hear of every load, including scenes at build index 0 and
        /// LoadingScene. Listeners and the asset unload run only for other scenes.
        /// </summary>
        private void DidLevelLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneName sn = (SceneName)scene.buildIndex;

            // Callbacks.
            CanvasController.Instance.OnLoadedScene(sn);
            SoundManager.Instance.OnLoadedScene(sn);
            
            if (sn != SceneName.LoadingScene && sn != SceneName.Preloader)
            {
                if (OnLoadedScene != null)
                    OnLoadedScene(sn);

                // Frees assets that no loaded scene still references once a real scene has
                // arrived.
                Resources.UnloadUnusedAssets();
            }
        }
        
        public override void Awake()
        {
            base.Awake();

            Initialize();
        }

        static PersistentData<int> lastScene;
        static PersistentData<int> overrideScene;

        private bool isInit = false;
        /// <summary>
        /// Guarded by isInit, so a second call keeps the persistent values already created. The
        /// first call sets their defaults: 2 for the last scene and -1 for the override.
        /// </summary>
        public void Initialize()
        {
            if (isInit)
                return;

            lastScene = new PersistentData<int>("LoadingController:LastSceneOpen", (int)SceneName.MenuScene);
            overrideScene = new PersistentData<int>("LoadingController:OverrideSceneOpen", -1);

            isInit = true;

            // Hides the loading screen on first set-up so it only appears when a load turns it on.
            loadingScene.gameObject.SetActive(false);
        }

        /// <summary>
        /// The stored override is used here only when it equals 6. Every other value, including -1,
        /// starts GameScene, and that path leaves the override untouched because GameScene skips
        /// the redirect check.
        /// </summary>
        public void Startup()
        {
            if (OverrideScene == (int)SceneName.Tutorial)
                StartupScene((SceneName)OverrideScene);
            else
                StartupScene(SceneName.GameScene);
        }
        
        private IEnumerator StartupScene(int sceneIdx)
        {
            Instance.loadSlider.value = 0;
            Instance.loadSlider.gameObject.SetActive(true);
            Instance.splashScene.gameObject.SetActive(true);

            SceneName sceneName = (SceneName)sceneIdx;
            // Same redirect as the other loaders. For example, with an override of 4 and a target
            // of X, LastSceneOpen becomes X, scene 4 loads, and the override returns to -1.
            if (sceneName != SceneName.GameScene && sceneName != SceneName.LoadingScene && sceneName != SceneName.Preloader)
            {
                LastSceneOpen = sceneName;
            
                if (OverrideScene >= 0)
                {
                    sceneName = (SceneName)OverrideScene;
                    OverrideScene = -1;
                }
            }
            
            Instance.loadSlider.value = 0;
            
            // Turns the fade off at once so the splash screen and slider stay visible while
            // loading.
            fade.ForceOff();

            AsyncOperation asyncLoadLevel = SceneManager.LoadSceneAsync((int)sceneName);
            while (!asyncLoadLevel.isDone)
            {
                // The loop exits as soon as isDone is true, so the last value shown is the
                // progress from the frame before completion.
                Instance.loadSlider.value = asyncLoadLevel.progress;
                
                yield return null;
            }

            // Fade into next Scene.
            Instance.fade.Show(delegate {
                Instance.loadingScene.gameObject.SetActive(false);
                Instance.splashScene.gameObject.SetActive(false);

                Instance.fade.Hide(delegate {
                    if (OnEnteredScene != null)
                        OnEnteredScene(CurrentScene);
                });
            });
        }

        private IEnumerator LoadSceneNow(int sceneIdx)
        {
            SceneName sceneName = (SceneName)sceneIdx;
            // Scenes other than GameScene, LoadingScene and index 0 are recorded as the last scene
            // opened and may be replaced by a one-time override.
            if (sceneName != SceneName.GameScene && sceneName != SceneName.LoadingScene && sceneName != SceneName.Preloader)
            {
                LastSceneOpen = sceneName;
            
                if (OverrideScene >= 0)
                {
                    sceneName = (SceneName)OverrideScene;
                    OverrideScene = -1;
                }
            }
            
            float startTime = Time.time;

            // Both calls use the default single mode, so the target scene replaces build index 1.
            // SceneManager applies each load at the end of the frame rather than immediately.
            SceneManager.LoadScene((int)SceneName.LoadingScene);
            SceneManager.LoadScene((int)sceneName);
            // There is no progress to track for a synchronous load, so the slider jumps straight
            // to full.
            Instance.loadSlider.value = 1;
            
            // Wait for minimum load time.
            while ((Time.time - startTime) < minimumLoadDuration)
            {
                yield return null;
            }

            Instance.loadingScene.gameObject.SetActive(false);
            Instance.splashScene.gameObject.SetActive(false);
            Instance.fade.ForceOff();

            if (OnEnteredScene != null)
                OnEnteredScene(CurrentScene);
        }
        
        private IEnumerator LoadScene(int sceneIdx)
        {
            Instance.loadSlider.gameObject.SetActive(true);

            SceneName sceneName = (SceneName)sceneIdx;
            if (sceneName != SceneName.GameScene && sceneName != SceneName.LoadingScene && sceneName != SceneName.Preloader)
            {
                LastSceneOpen = sceneName;

                if (OverrideScene >= 0)
                {
                    sceneName = (SceneName)OverrideScene;
                    OverrideScene = -1;
                }
            }
            
            float startTime = Time.time;

            // Build index 1 is fully loaded before the target is requested, so the two loads
            // happen one after the other.
            AsyncOperation asynLoadGameScene = SceneManager.LoadSceneAsync((int)SceneName.LoadingScene);

            while (!asynLoadGameScene.isDone)
            {
                yield return null;
            }

            AsyncOperation asyncLoadLevel = SceneManager.LoadSceneAsync((int)sceneName);
            while (!asyncLoadLevel.isDone)
            {
                Instance.loadSlider.value = asyncLoadLevel.progress;
                
                yield return null;
            }
            
            // Fills the bar because the loop above stops before the final progress value is shown.
            Instance.loadSlider.value = 1;
            
            // Wait for minimum load time.
            while ((Time.time - startTime) < minimumLoadDuration)
            {
                yield return null;
            }

            // Fade into next Scene.
            Instance.fade.Show(delegate {
                Instance.loadingScene.gameObject.SetActive(false);
                Instance.splashScene.gameObject.SetActive(false);

                Instance.fade.Hide(delegate {
                    // Listeners get CurrentScene, which is the scene actually loaded, so they see
                    // the override target when a redirect happened.
                    if (OnEnteredScene != null)
                        OnEnteredScene(CurrentScene);
                });
            });
        }
    }
}
