/*
 * Prepares the game scene by closing the shop and hero panels if they are active, then
 * force-opening the bottom bar and then the main panel, so the scene starts on the home view.
 */
using UnityEngine;
using FenleLio.Management;
using FenleLio.UI;

public class GameSceneManager : SceneManagerBase {
    public GameSceneManager() { }

    public override void InitializeScene()
    {
        if( CanvasController.Instance.IsPanelActive<UI_Game_Shop>() )
        {
            CanvasController.ClosePanel( Panels.Game.Shop, null, false, false );
        }
        if( CanvasController.Instance.IsPanelActive<UI_Game_Hero>() )
        {
            CanvasController.ClosePanel( Panels.Game.Hero, null, false, false );
        }
        
        //Open
        CanvasController.ForceOpenPanel( Panels.Game.BottomBar, null, true );
        CanvasController.ForceOpenPanel( Panels.Game.Main, null, true );
    }

    public override void EnteredScene()
    {
    }
}
