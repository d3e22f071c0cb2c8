/*
 * Holds the settings for one PanelType: whether it is a UI panel, keeps a stack or has a
 * background fade, plus a fade prefab and a shared asset path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenleLio.UI
{		
	[System.Serializable]
	public class PanelTypeData{
		public PanelType panelType;
		public bool isUIPanel;
		public bool hasStack;
		public bool hasBGFade;
		
		public UI_Fade fadePrefab;
		
		public PanelTypeData(PanelType panelType, bool isUIPanel, bool hasStack, bool hasBGFade){
			this.panelType = panelType;
			this.isUIPanel = isUIPanel;
			this.hasStack = hasStack;
			this.hasBGFade = hasBGFade;
		}
		
		public static string bgPrefabPath = "Assets/FenleLio/Prefabs/UI/BackgroundFade.prefab";
	}
}
