/*
 * Provides a reward tutorial panel that accepts a setup carrying a string. Only the setup type is
 * checked; its show, hide, update and close hooks do nothing.
 */
using FenleLio.Singletons;
using FenleLio.UI;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu_RewardTutorial : UI_PanelBase
{
    public class PanelSetup : PanelSetupBase
    {
        public string data;

        public PanelSetup(string data)
        {
            this.data = data;
        }
    }

    private GameObject currentChest;
    private AnimationManager anim;
    private bool hasOpenedChest;

    /// <summary>
    /// A setup of any other type logs an error. A matching setup's string is not read here.
    /// </summary>
    public override void SetupPanel(PanelSetupBase panelData)
    {
        var data = panelData as PanelSetup;
        if (data == null)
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
    
    public void Update()
    {
    }
    
    public void ClickedClose()
    {
        
    }
}
