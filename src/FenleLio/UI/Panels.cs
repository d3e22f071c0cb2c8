/*
 * Gathers every panel as a static readonly PanelData, grouped in nested static classes Game,
 * InGame, Alert and Menu. Each entry pairs a PanelType with a name string, written as the group
 * name, an underscore, then the field name. Callers read entries as Panels.Group.Field. The same
 * field name can appear in more than one group with a different type: Hero is BackgroundUI in Game
 * but Window in Menu, and Shop is BackgroundUI in Game but Popup in Menu.
 */
using FenleLio.UI;

namespace FenleLio.UI{
	public static class Panels{
		
		/// <summary>
		/// Game Panels.
		/// </summary>
		public static class Game
		{
			/// <summary>
			/// The group prefix keeps names unique across groups, so Game_Main, InGame_Main and
			/// Menu_Main stay apart even though each field is called Main.
			/// </summary>
			public static readonly PanelData	BottomBar	=	new PanelData(PanelType.BackgroundUI, "Game_BottomBar");
			public static readonly PanelData	Hero		=	new PanelData(PanelType.BackgroundUI, "Game_Hero");
			public static readonly PanelData	LevelUp		=	new PanelData(PanelType.Window, "Game_LevelUp");
			public static readonly PanelData	Main		=	new PanelData(PanelType.BackgroundUI, "Game_Main");
			public static readonly PanelData	Shop		=	new PanelData(PanelType.BackgroundUI, "Game_Shop");
		}
		
		/// <summary>
		/// In Game Panels.
		/// </summary>
		public static class InGame
		{
			public static readonly PanelData	FightBegin		=	new PanelData(PanelType.Popup, "InGame_FightBegin");
			public static readonly PanelData	FightEnd		=	new PanelData(PanelType.Window, "InGame_FightEnd");
			public static readonly PanelData	Main			=	new PanelData(PanelType.BackgroundUI, "InGame_Main");
		}
		
		/// <summary>
		/// Alert Panels.
		/// </summary>
		public static class Alert
		{
			public static readonly PanelData	Generic		=	new PanelData(PanelType.Popup, "Alert_Generic");
		}
		
		/// <summary>
		/// Menu Panels.
		/// </summary>
		public static class Menu
		{
			public static readonly PanelData	Arenas			=	new PanelData(PanelType.Window, "Menu_Arenas");
			public static readonly PanelData    BuyHero			=	new PanelData(PanelType.Window, "Menu_BuyHero");
			public static readonly PanelData	ChestOptions	=	new PanelData(PanelType.Window, "Menu_ChestOptions");
			public static readonly PanelData    DailyReward     =	new PanelData(PanelType.Window, "Menu_DailyReward");
			public static readonly PanelData    Hero			=	new PanelData(PanelType.Window, "Menu_Hero");
			public static readonly PanelData	IAPAd			=	new PanelData(PanelType.Window, "Menu_IAPAd");
			public static readonly PanelData	Item			=	new PanelData(PanelType.Window, "Menu_Item");
			public static readonly PanelData	Leaderboard		=	new PanelData(PanelType.Window, "Menu_Leaderboard");
			/// <summary>
			/// Loader and TopBar are the only OverlayUI entries.
			/// </summary>
			public static readonly PanelData	Loader			=	new PanelData(PanelType.OverlayUI, "Menu_Loader");
			public static readonly PanelData	Main			=	new PanelData(PanelType.BackgroundUI, "Menu_Main");
			public static readonly PanelData    Matchmaking     =	new PanelData(PanelType.Window, "Menu_Matchmaking");
			public static readonly PanelData    NoConnection    =	new PanelData(PanelType.Window, "Menu_NoConnection");
			public static readonly PanelData	PlayerLevelUp   =   new PanelData(PanelType.Popup, "Menu_PlayerLevelUp");
			public static readonly PanelData    Reward          =	new PanelData(PanelType.Window, "Menu_Reward");
			public static readonly PanelData    RewardOpen      =	new PanelData(PanelType.Window, "Menu_RewardOpen");
			public static readonly PanelData    RewardTutorial  =	new PanelData(PanelType.Window, "Menu_RewardTutorial");
			public static readonly PanelData    SelectName      =	new PanelData(PanelType.Window, "Menu_SelectName");
			public static readonly PanelData    Settings        =	new PanelData(PanelType.Window, "Menu_Settings");
			public static readonly PanelData    Shop            =	new PanelData(PanelType.Popup, "Menu_Shop");
			public static readonly PanelData    StartingHero    =	new PanelData(PanelType.Window, "Menu_StartingHero");
			public static readonly PanelData	TopBar			=	new PanelData(PanelType.OverlayUI, "Menu_TopBar");
			public static readonly PanelData	UpdateNeeded	=	new PanelData(PanelType.Window, "Menu_UpdateNeeded");
			public static readonly PanelData	WatchAdVideo	=	new PanelData(PanelType.Window, "Menu_WatchAdVideo");
		}
		
		/// <summary>
		/// Panel data.
		/// </summary>
		public struct PanelData{
			public PanelType panelType;
			public string panelName;
			
			public PanelData(PanelType panelType, string panelName){
				this.panelType = panelType;
				this.panelName = panelName;
			}
		}
	}
	
}
