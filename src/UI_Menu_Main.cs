/*
 * Main menu panel. Play closes the shop and hero panels and forces the main game panel open,
 * Settings opens the settings panel, and setup only checks the type of the data it receives.
 */
using FenleLio.UI;
using UnityEngine;

public class UI_Menu_Main : UI_PanelBase
{
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup(string data)
        {
            this.data = data;
        }
    }
    
    /// <summary>
    /// Only checks that the data is this panel's PanelSetup; its data string is not read.
    /// </summary>
    public override void SetupPanel(PanelSetupBase panelData)
    {
        if (panelData as PanelSetup == null)
        {
            Debug.LogError("Trying to setup panel with incorrect PanelSetup");
            return;
        }
    }

    public override void OnShowStarted()
    {
    }

    public override void OnShowComplete()
    {
    }

    public override void OnHideStarted()
    {
    }

    public override void OnHideComplete()
    {
    }

    public void ClickedPlay()
    {
        CanvasController.ClosePanel(Panels.Game.Shop);
        CanvasController.ClosePanel(Panels.Game.Hero);
        CanvasController.ForceOpenPanel(Panels.Game.Main);
    }

    public void ClickedSettings() {
        CanvasController.OpenPanel(Panels.Menu.Settings);
    }
}
