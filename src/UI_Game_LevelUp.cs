/*
 * A level-up panel that only checks the type of its setup data, and whose back action closes the
 * shop and hero panels, then forces the main game panel open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FenleLio.UI;

public class UI_Game_LevelUp : UI_PanelBase
{
    public UI_Game_LevelUp()
    {
    }

    public override void SetupPanel(PanelSetupBase panelData)
    {
        // The 'as' cast gives null for a null argument or another PanelSetupBase subtype, so these
        // cases log an error and return early.
        PanelSetup setup = panelData as PanelSetup;
        if (setup == null)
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
    private void Start()
    {
    }
    private void Update()
    {
    }
    /// <summary>
    /// This nested type is the only setup type SetupPanel accepts.
    /// </summary>
    public class PanelSetup : PanelSetupBase
    {
        public string data;
        public PanelSetup(string data)
        {
            this.data = data;
        }
    }
    public void BackClicked()
    {
        Debug.LogError("Load Scene");
        CanvasController.ClosePanel(Panels.Game.Shop);
        CanvasController.ClosePanel(Panels.Game.Hero);
        CanvasController.ForceOpenPanel(Panels.Game.Main);
    }
}
