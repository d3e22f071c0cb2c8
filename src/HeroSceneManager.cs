/*
 * Prepares the hero scene by closing the shop and main panels without checking whether they are
 * active, then force-opening the hero panel.
 */
using FenleLio.UI;
using FenleLio.Management;

public class HeroSceneManager : SceneManagerBase {
    public HeroSceneManager() { }

    public override void InitializeScene()
    {
        CanvasController.ClosePanel( Panels.Game.Shop, null, false, false );
        CanvasController.ClosePanel( Panels.Game.Main, null, false, false );

        //Open
        CanvasController.ForceOpenPanel( Panels.Game.Hero, null, true );
    }

    public override void EnteredScene()
    {
    }
}
