/*
 * Scene-scoped singleton that holds one scene's audio, music and ambience categories and its UI
 * panel prefabs. The lists are hidden from the default inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenleLio.UI;
using FenleLio.Audio;
using FenleLio.Singletons;

namespace FenleLio.Management
{
    public class SceneResources : SingletonScene<SceneResources>
    {
        [HideInInspector] public List<AudioCategory> audio;
        [HideInInspector] public List<AudioCategory> music;
        [HideInInspector] public List<AudioCategory> ambience;

        [HideInInspector] public List<ScenePanelData> uiPanels;

        public override void Awake()
        {
            base.Awake();
        }
    }

    /// <summary>
    /// One entry per panel prefab, marked Serializable so the list can be stored with the scene.
    /// </summary>
    [Serializable]
    public class ScenePanelData
    {
        public UI_PanelBase prefab;
    }

}
