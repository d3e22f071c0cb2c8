/*
 * The panel stack. Panels are made from the UI_PanelBase prefabs of the all-scenes resources (the
 * SceneResources on this object) and of the current scene's SceneResources, each named after its
 * prefab, which is its panel name (such as Game_Main), and given the PanelType that Panels lists
 * for that name. A panel is made awake, as a scene's panels are when the scene loads. A shown
 * panel sits in its layer, a child named after its PanelType under the child "CanvasController"; a
 * hidden one sits under an inactive holder. Each layer whose PanelTypeData hasStack has one current
 * panel: opening another of that layer hides it, and pushes it when asked, and
 * ReturnToPreviousPanel closes the current one of the topmost such layer and shows the last one
 * pushed there; a popup opens over the current window and leaves it shown. A layer with
 * hasBGFade shows its background fade while one of its panels is shown. On each scene load the
 * panels that neither the new scene nor all scenes offer are destroyed and the new ones are made.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FenleLio.Loading;
using FenleLio.Management;
using FenleLio.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace FenleLio.UI
{
    /// <summary>
    /// Instance is the one controller kept across scene loads, so every dictionary below lasts for
    /// the whole session. Only OnLoadedScene removes panels from them.
    /// </summary>
    public class CanvasController : SingletonLoad<CanvasController>
    {
        /// <summary>
        /// Keyed by prefab name, which is also the panel object's name. AddPanels skips a prefab
        /// whose name is already a key, so of two prefabs with the same name only the first one met
        /// is made.
        /// </summary>
        readonly Dictionary<string, UI_PanelBase> panels = new Dictionary<string, UI_PanelBase>();
        /// <summary>
        /// Filled for every PanelType in Initialize. AddPanels indexes it, so no panel can be made
        /// before Initialize has run.
        /// </summary>
        readonly Dictionary<PanelType, Transform> layers = new Dictionary<PanelType, Transform>();
        /// <summary>
        /// Holds an entry only for layers whose data has hasBGFade, and UpdateFades walks only
        /// these.
        /// </summary>
        readonly Dictionary<PanelType, UI_Fade> fades = new Dictionary<PanelType, UI_Fade>();
        /// <summary>
        /// Per layer, the panels pushed for ReturnToPreviousPanel; the last element is the top of
        /// the stack.
        /// </summary>
        readonly Dictionary<PanelType, List<UI_PanelBase>> previousPanels = new Dictionary<PanelType, List<UI_PanelBase>>();
        /// <summary>
        /// Only layers with hasStack get an entry. It is removed when that panel closes or is
        /// destroyed on a scene load.
        /// </summary>
        readonly Dictionary<PanelType, UI_PanelBase> currentPanels = new Dictionary<PanelType, UI_PanelBase>();
        Transform inactiveParent;
        /// <summary>
        /// OnLoadedScene, Open, Close, ReturnToPreviousPanel and CloseAllNonUIPanels call
        /// Initialize first, so the first of them builds the hierarchy. GetPanel does not, and
        /// before then finds nothing.
        /// </summary>
        bool isInit;

        /// <summary>
        /// Static and built once, on the first PanelTypeOf call. Later changes to the Panels fields
        /// are not seen.
        /// </summary>
        static Dictionary<string, PanelType> panelTypes;

        public static SceneResources SceneResources_AllScenes
        {
            // Goes through Instance, so a static caller may cause the controller to be made from
            // its prefab.
            get { return Instance.GetComponent<SceneResources>(); }
        }

        public void Initialize()
        {
            if (isInit)
                return;
            isInit = true;

            // Runs before the GetLayerData lookups in the loop below.
            SingletonAsset<PanelManager>.Instance.CheckPanelLayersList();
            Transform canvas = NewChild("CanvasController", transform);
            inactiveParent = NewChild("Inactive", transform);
            // Anything parented under an inactive object is inactive in the hierarchy. This is why
            // activeInHierarchy serves as the "shown" test throughout this class.
            inactiveParent.gameObject.SetActive(false);
            // Layers are made in enum declaration order. In Unity UI later siblings draw over
            // earlier ones, so the last PanelType is drawn topmost, and ReturnToPreviousPanel also
            // treats the last match as topmost.
            foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
            {
                layers[type] = NewChild(type.ToString(), canvas);
                previousPanels[type] = new List<UI_PanelBase>();
                PanelTypeData data = PanelManager.GetLayerData(type);
                if (!data.hasBGFade)
                    continue;
                if (data.fadePrefab != null)
                {
                    fades[type] = Instantiate(data.fadePrefab, layers[type]);
                }
                else
                {
                    // Without a fadePrefab, a plain default fade is built from an Image and a
                    // UI_Fade.
                    GameObject fade = NewChild("BackgroundFade", layers[type]).gameObject;
                    fade.AddComponent<Image>();
                    fades[type] = fade.AddComponent<UI_Fade>();
                }
            }
            // All-scenes panels are made once, here; later scene loads only add the scene's own.
            AddPanels(SceneResources_AllScenes);
        }

        public void OnLoadedScene(SceneName scene)
        {
            Initialize();
            // Loading through these scenes leaves every panel, stack and current panel as it was.
            if (scene == SceneName.LoadingScene || scene == SceneName.DontDestroyOnLoadScene)
                return;

            SceneResources sceneResources = SceneResources.Instance;
            // Keeps the all-scenes list from being handled a second time as if it were the scene's
            // list.
            if (sceneResources == SceneResources_AllScenes)
                sceneResources = null;

            HashSet<string> offered = new HashSet<string>();
            foreach (SceneResources resources in new[] { SceneResources_AllScenes, sceneResources })
                if (resources != null && resources.uiPanels != null)
                    foreach (ScenePanelData data in resources.uiPanels)
                        if (data.prefab != null)
                            offered.Add(data.prefab.name);

            // Iterates a copy because entries are removed inside the loop; changing a Dictionary
            // while enumerating it throws.
            foreach (UI_PanelBase panel in new List<UI_PanelBase>(panels.Values))
            {
                if (offered.Contains(panel.name))
                    continue;
                panels.Remove(panel.name);
                // Drops the panel from its layer's stack and current slot, so Open and
                // ReturnToPreviousPanel cannot reach the destroyed object. List.Remove drops only
                // its first occurrence.
                previousPanels[panel.panelType].Remove(panel);
                if (currentPanels.GetValueOrDefault(panel.panelType) == panel)
                    currentPanels.Remove(panel.panelType);
                Destroy(panel.gameObject);
            }
            // Pruning runs first, so a panel offered by both the old and the new scene keeps its
            // existing instance and state.
            AddPanels(sceneResources);
            // Removed panels are no longer in panels, so a fade whose layer has nothing else shown
            // is hidden.
            UpdateFades();
        }

        void AddPanels(SceneResources resources)
        {
            if (resources == null || resources.uiPanels == null)
                return;
            foreach (ScenePanelData data in resources.uiPanels)
            {
                if (data.prefab == null || panels.ContainsKey(data.prefab.name))
                    continue;
                // Instantiating a component's prefab returns the copy's component of the same
                // type.
                UI_PanelBase panel = Instantiate(data.prefab, transform);
                // Unity appends "(Clone)" to instantiated names; resetting the name keeps the
                // lookups and the offered check in OnLoadedScene matching the prefab name.
                panel.name = data.prefab.name;
                // The type listed in Panels wins; the prefab's own panelType is only the fallback
                // for names not listed there.
                panel.panelType = PanelTypeOf(panel.name, panel.panelType);
                // Must follow the type assignment, because the layer is chosen by that type.
                panel.Initialize(layers[panel.panelType], inactiveParent);
                panels[panel.name] = panel;
            }
        }

        #region Open and close
        public static void OpenPanel(Panels.PanelData panelData, Action onOpened = null, bool addCurrentPanelToStack = true, bool skipAnimation = false)
        {
            // With a null setup, Open leaves the panel's data as it was.
            Instance.Open(panelData.panelName, null, onOpened, addCurrentPanelToStack, skipAnimation);
        }

        public static void OpenPanel(Panels.PanelData panelData, UI_PanelBase.PanelSetupBase panelSetup, Action onOpened = null, bool addCurrentPanelToStack = true, bool skipAnimation = false)
        {
            Instance.Open(panelData.panelName, panelSetup, onOpened, addCurrentPanelToStack, skipAnimation);
        }

        /// <summary>
        /// Finds the first panel of type T; if there is none, nothing happens and onOpened is never
        /// called.
        /// </summary>
        public static void OpenPanel<T>(Action onOpened = null, bool addCurrentPanelToStack = true) where T : UI_PanelBase
        {
            T panel = GetPanel<T>();
            if (panel != null)
                Instance.Open(panel.name, null, onOpened, addCurrentPanelToStack, false);
        }

        /// <summary>
        /// Opens at once, without the show animation.
        /// </summary>
        public static void ForceOpenPanel(Panels.PanelData panelData, Action onOpened = null, bool addCurrentPanelToStack = true)
        {
            Instance.Open(panelData.panelName, null, onOpened, addCurrentPanelToStack, true);
        }

        /// <summary>
        /// addPanelToStack pushes the closed panel, so that ReturnToPreviousPanel shows it again.
        /// </summary>
        public static void ClosePanel(Panels.PanelData panelData, Action onClosed = null, bool addPanelToStack = false, bool skipAnimation = false)
        {
            Instance.Close(panelData.panelName, onClosed, addPanelToStack, skipAnimation);
        }

        /// <summary>
        /// If no panel is of type T, onClosed is never called.
        /// </summary>
        public static void ClosePanel<T>(Action onClosed = null, bool addPanelToStack = false) where T : UI_PanelBase
        {
            T panel = GetPanel<T>();
            if (panel != null)
                Instance.Close(panel.name, onClosed, addPanelToStack, false);
        }

        /// <summary>
        /// Closes at once, without the hide animation, whatever skipAnimation says.
        /// </summary>
        public static void ForceClosePanel(Panels.PanelData panelData, Action onClosed = null, bool addPanelToStack = false, bool skipAnimation = true)
        {
            Instance.Close(panelData.panelName, onClosed, addPanelToStack, true);
        }

        /// <summary>
        /// Closes the current panel of the topmost stacked layer that has one (or else has a pushed
        /// one), then shows the last one pushed in that layer, then calls onReturned.
        /// </summary>
        public static void ReturnToPreviousPanel(Action onReturned = null)
        {
            CanvasController controller = Instance;
            controller.Initialize();
            // Stays Window only when no layer has a current panel or a pushed one.
            PanelType layer = PanelType.Window;
            // With a current panel anywhere, the last layer in enum order holding one is chosen;
            // otherwise the last layer with a non-empty stack. For example, if the first and third
            // PanelTypes both have a current panel, the third is closed.
            bool hasCurrent = controller.currentPanels.Count > 0;
            foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
                if (hasCurrent ? controller.currentPanels.ContainsKey(type) : controller.previousPanels[type].Count > 0)
                    layer = type;
            // Null when the layer was chosen from its stack alone.
            UI_PanelBase closing = controller.currentPanels.GetValueOrDefault(layer);
            List<UI_PanelBase> stack = controller.previousPanels[layer];
            UI_PanelBase previous = null;
            // Pops until it finds a live panel, because a destroyed Unity object compares equal to
            // null. An empty or all-destroyed stack leaves previous null.
            while (previous == null && stack.Count > 0)
            {
                previous = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }

            // Opens with addCurrentPanelToStack false, so returning never pushes anything. If
            // previous is already shown, Open calls onReturned at once.
            Action reopen = () => {
                if (previous != null)
                    controller.Open(previous.name, null, onReturned, false, false);
                else if (onReturned != null)
                    onReturned();
            };
            if (closing != null)
                controller.Close(closing.name, reopen, false, false);
            else
                reopen();
        }

        /// <summary>
        /// Closes every shown panel whose layer is no UI layer and forgets the stack.
        /// </summary>
        public static void CloseAllNonUIPanels(Action onClosed = null)
        {
            CanvasController controller = Instance;
            controller.Initialize();
            // Stacks and current panels are cleared on every layer, including the layers whose
            // panels stay shown.
            foreach (List<UI_PanelBase> stack in controller.previousPanels.Values)
                stack.Clear();
            controller.currentPanels.Clear();
            foreach (UI_PanelBase panel in new List<UI_PanelBase>(controller.panels.Values))
            {
                if (!PanelManager.GetLayerData(panel.panelType).isUIPanel && panel.gameObject.activeInHierarchy)
                    panel.HidePanel();
            }
            controller.UpdateFades();
            // Runs right after the hides are started, without waiting for them.
            if (onClosed != null)
                onClosed();
        }

        void Open(string panelName, UI_PanelBase.PanelSetupBase panelSetup, Action onOpened, bool addCurrentPanelToStack, bool skipAnimation)
        {
            UI_PanelBase panel = Find(panelName);
            if (panel == null)
                return;
            // Applied before the shown check, so a panel that is already shown gets the new data
            // without being shown again.
            if (panelSetup != null)
                panel.SetupPanel(panelSetup);
            if (panel.gameObject.activeInHierarchy)
            {
                // An already-shown panel changes no stack or current panel; the callback simply
                // runs now.
                if (onOpened != null)
                    onOpened();
                return;
            }

            // Only stacked layers have a current panel; a panel of another layer opens alongside
            // whatever is shown.
            if (PanelManager.GetLayerData(panel.panelType).hasStack)
            {
                UI_PanelBase current = currentPanels.GetValueOrDefault(panel.panelType);
                currentPanels[panel.panelType] = panel;
                // Removing it here keeps the panel from being both current and on its own stack.
                previousPanels[panel.panelType].Remove(panel);
                // Reopening the current panel neither pushes nor hides it.
                if (current != null && current != panel)
                {
                    if (addCurrentPanelToStack)
                        previousPanels[panel.panelType].Add(current);
                    // The old current panel is hidden with the same skipAnimation as the new one
                    // is shown.
                    current.HidePanel(null, skipAnimation);
                }
            }
            Debug.Log("Panel opened: " + panelName);
            panel.ShowPanel(onOpened, skipAnimation);
            UpdateFades();
        }

        void Close(string panelName, Action onClosed, bool addPanelToStack, bool skipAnimation)
        {
            UI_PanelBase panel = Find(panelName);
            if (panel == null)
                return;
            // Closing a hidden panel only runs onClosed.
            if (!panel.gameObject.activeInHierarchy)
            {
                if (onClosed != null)
                    onClosed();
                return;
            }

            if (PanelManager.GetLayerData(panel.panelType).hasStack)
            {
                // The current slot is cleared only if this panel holds it.
                if (currentPanels.GetValueOrDefault(panel.panelType) == panel)
                    currentPanels.Remove(panel.panelType);
                // Pushes even a panel that was not the layer's current one.
                if (addPanelToStack)
                    previousPanels[panel.panelType].Add(panel);
            }
            Debug.Log("Panel closed: " + panelName);
            panel.HidePanel(onClosed, skipAnimation);
            UpdateFades();
        }
        #endregion

        #region Queries
        /// <summary>
        /// Returns the first match in the dictionary's enumeration order, a subclass of T included;
        /// with two such panels, which one comes back is not fixed.
        /// </summary>
        public static T GetPanel<T>() where T : UI_PanelBase
        {
            foreach (UI_PanelBase panel in Instance.panels.Values)
            {
                if (panel is T)
                    return (T)panel;
            }
            return null;
        }

        /// <summary>
        /// An instance method, but GetPanel reads the panels of Instance, not of this object.
        /// </summary>
        public bool IsPanelActive<T>() where T : UI_PanelBase
        {
            T panel = GetPanel<T>();
            return panel != null && panel.gameObject.activeInHierarchy;
        }

        public bool IsPanelActive(string panelName)
        {
            UI_PanelBase panel;
            return panels.TryGetValue(panelName, out panel) && panel.gameObject.activeInHierarchy;
        }
        #endregion

        /// <summary>
        /// Logs and returns null for an unknown name; Open and Close then return without calling
        /// their callbacks.
        /// </summary>
        UI_PanelBase Find(string panelName)
        {
            Initialize();
            UI_PanelBase panel;
            if (!panels.TryGetValue(panelName, out panel))
                Debug.LogError("No panel " + panelName + " in this scene's or all scenes' resources");
            return panel;
        }

        /// <summary>
        /// A fade is shown while any panel of its layer is active in the hierarchy; Show and Hide
        /// are called only when that state differs from isActive.
        /// </summary>
        void UpdateFades()
        {
            foreach (KeyValuePair<PanelType, UI_Fade> fade in fades)
            {
                bool shown = false;
                foreach (UI_PanelBase panel in panels.Values)
                    shown |= panel.panelType == fade.Key && panel.gameObject.activeInHierarchy;
                if (shown && !fade.Value.isActive)
                    fade.Value.Show();
                else if (!shown && fade.Value.isActive)
                    fade.Value.Hide();
            }
        }

        static PanelType PanelTypeOf(string panelName, PanelType fallback)
        {
            if (panelTypes == null)
            {
                panelTypes = new Dictionary<string, PanelType>();
                // Every public static field of type Panels.PanelData in any nested type of Panels
                // adds its name; a later field with the same panelName overwrites an earlier one.
                foreach (Type group in typeof(Panels).GetNestedTypes())
                {
                    foreach (FieldInfo field in group.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType != typeof(Panels.PanelData))
                            continue;
                        Panels.PanelData data = (Panels.PanelData)field.GetValue(null);
                        panelTypes[data.panelName] = data.panelType;
                    }
                }
            }
            PanelType type;
            return panelTypes.TryGetValue(panelName, out type) ? type : fallback;
        }

        static Transform NewChild(string childName, Transform parent)
        {
            Transform child = new GameObject(childName).transform;
            // worldPositionStays false keeps the new object's local position, rotation and scale,
            // so it sits at the parent's origin at unit scale.
            child.SetParent(parent, false);
            return child;
        }
    }
}
