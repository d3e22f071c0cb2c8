/*
 * Base for a game-wide singleton manager. Initialize registers the OnLoadedLevel and
 * OnEnteredLevel handlers with LoadingController. Subclasses must override both handlers because
 * the base versions throw. The default helpers pass the scene on to the SceneManagerBase instance
 * found through SingletonScene.
 */
using System;
using FenleLio.Loading;
using FenleLio.Singletons;
using UnityEngine;

namespace FenleLio.Management
{
    public class GameManagerBase<T> : SingletonCreate<T> where T : GameManagerBase<T>
    {
        public virtual void Initialize()
        {
            LoadingController.AddOnLoadedSceneCallback(OnLoadedLevel);
            LoadingController.AddOnEnteredSceneCallback(OnEnteredLevel);
        }
        /// <summary>
        /// Throws if not overridden, so a subclass that calls Initialize without overriding this
        /// fails when the loaded-scene callback runs.
        /// </summary>
        public virtual void OnLoadedLevel(SceneName scene)
        {
            throw new NotImplementedException("You must implement OnLoadedLevel in the child class!");
        }

        public virtual void OnEnteredLevel(SceneName scene)
        {
            throw new NotImplementedException("You must implement OnEnteredLevel in the child class!");
        }
        
        /// <summary>
        /// A helper an override can call. When no SceneManagerBase instance exists, it logs an
        /// error instead of throwing, so the caller carries on.
        /// </summary>
        protected virtual void LoadSceneDefault(SceneName scene)
        {
            SceneManagerBase sceneManager = SingletonScene<SceneManagerBase>.Instance;
            if (sceneManager != null)
            {
                sceneManager.OnLoadedScene(scene);
            }
            else
            {
                Debug.LogError("Could not find a SceneManager for scene: " + scene);
            }
        }
        
        protected virtual void EnterSceneDefault(SceneName scene)
        {
            SceneManagerBase sceneManager = SingletonScene<SceneManagerBase>.Instance;
            if (sceneManager != null)
            {
                sceneManager.OnEnteredScene(scene);
            }
            else
            {
                Debug.LogError("Could not find a SceneManager for scene: " + scene);
            }
        }
    }
}
