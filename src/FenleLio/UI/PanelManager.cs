/*
 * Keeps the panel layer settings on one shared asset and answers lookups by panel type.
 * CheckPanelLayersList rebuilds panelLayers so that it holds one entry for each PanelType value,
 * in enum order. GetLayerData reads that list through the singleton instance, and uiPanelTypesList
 * filters the enum through GetLayerData. Both readers rely on every type having an entry.
 */
using System;
using System.Collections.Generic;
using FenleLio.Singletons;
using UnityEngine;
using UnityEngine.UI;

namespace FenleLio.UI
{
    public class PanelManager : SingletonAsset<PanelManager>
    {
        /// <summary>
        /// Pairs a layer name with its integer layer index; layerNames below gives indices 0 to 4.
        /// </summary>
        [Serializable]
        public class PanelLayerData
        {
            public string name;
            public int layer;

            public PanelLayerData(string name, int layer)
            {
                this.name = name;
                this.layer = layer;
            }
        }

        public string sceneResourcesPath = "FenleLio/Prefabs/SceneResources";
        public string panelPrefabsPath = "FenleLio/Prefabs/UI/Panels";
        public string panelsPath = "FenleLio/Scripts/UI_Base/Panels";
        public string panelTypePath = "FenleLio/Scripts/UI_Base/Panels";

        public List<PanelLayerData> layerNames = new List<PanelLayerData>()
        {
            new PanelLayerData("BackgroundUI", 0),
            new PanelLayerData("Window", 1),
            new PanelLayerData("ForegroundUI", 2),
            new PanelLayerData("Popup", 3),
            new PanelLayerData("Overlay", 4),
        };

        public List<PanelTypeData> panelLayers = new List<PanelTypeData>()
        {
            new PanelTypeData(PanelType.BackgroundUI, true, false, false),
            new PanelTypeData(PanelType.Window, false, true, true),
            new PanelTypeData(PanelType.ForegroundUI, true, false, false),
            new PanelTypeData(PanelType.Popup, false, true, false),
            new PanelTypeData(PanelType.Overlay, false, false, false),
        };

        /// <summary>
        /// Only the first entry found for each type is kept. Surplus duplicates stay in the old
        /// list, which is thrown away when panelLayers is reassigned. Types with no entry get a new
        /// entry with all three flags false.
        /// </summary>
        public void CheckPanelLayersList()
        {
            List<PanelTypeData> ptdList = new List<PanelTypeData>();
            EnumExtension.Foreach<PanelType>((pt) => {
                bool isListed = false;
                for(int i=0; i<panelLayers.Count; i++)
                {
                    if(panelLayers[i].panelType == pt)
                    {
                        ptdList.Add(panelLayers[i]);
                        // Removing inside the loop is sound only because the break follows at
                        // once, so no index is skipped.
                        panelLayers.RemoveAt(i);
                        isListed = true;
                        break;
                    }
                }
                if (!isListed)
                {
                    ptdList.Add(new PanelTypeData(pt, false, false, false));
                }
            });
            // Sorts by the enum's integer value, so the list follows enum order even when that
            // differs from the order Foreach yields.
            ptdList.Sort((a, b) => { return ((int)a.panelType).CompareTo((int)b.panelType); });
            panelLayers = ptdList;
        }

        public static PanelTypeData GetLayerData(PanelType panelType)
        {
            var instance = SingletonAsset<PanelManager>.Instance;
            var panelLayers = instance.panelLayers;

            foreach (var pld in panelLayers)
            {
                if (pld.panelType == panelType)
                    return pld;
            }

            // A type with no entry gets null here; this can only happen while panelLayers has not
            // been normalized.
            return null;
        }

        public static List<PanelType> uiPanelTypesList
        {
            get
            {
                List<PanelType> uiPanelTypes = new List<PanelType>();
                EnumExtension.Foreach<PanelType>((pt) => {
                    // A null result from GetLayerData throws here, so every PanelType needs an
                    // entry first.
                    if (PanelManager.GetLayerData(pt).isUIPanel)
                    {
                        uiPanelTypes.Add(pt);
                    }
                });

                return uiPanelTypes;
            }
        }
    }
}
