/*
 * Shows a modal alert with a localized header and body and either a single confirm button or a
 * yes/no pair. The static Open overloads turn an enum value into a PanelSetup through GetPS,
 * filling in localized strings and the caller's callbacks, and pass it to
 * CanvasController.OpenPanel. SetupPanel stores that setup in ps, writes the texts, shows the
 * matching buttons and rewires their click listeners. The click handlers read ps either to hand a
 * callback to CanvasController.ReturnToPreviousPanel or to invoke it directly. After an
 * auto-closing click they clear ps.
 */
using System;
using FenleLio.TextLocalization;
using FenleLio.UI;
using UnityEngine.UI;

public class UI_Alert_Generic : UI_PanelBase
{
    /// <summary>
    /// Setup currently shown on the panel. SetupPanel assigns it, the click handlers read it, and
    /// it is set to null after any click that auto-closes.
    /// </summary>
    private PanelSetup ps;
    
    public TextLocalizer headerText, bodyText;
    public UI_Button yesButton, noButton, okButton, closeButton;
    
    /// <summary>
    /// Selects a two-button alert. In GetPS each value maps to its own set of localization keys for
    /// header, body, yes and no.
    /// </summary>
    public enum Alert2Button
    {
        NotEnoughGemsGoToShopConfirm,
        NotEnoughCoinsGoToShopConfirm,
        PushNotificationPermission,
    }
    
    /// <summary>
    /// Selects a one-button alert. In GetPS each value maps to its own header, body and ok
    /// localization keys.
    /// </summary>
    public enum Alert1Button
    {
        NotEnoughGemsGoToShopOk,
        NotEnoughGoldGoToShopOk,
        PlayerDisconnected,
        NoVideoes,
        OnlyActiveChestCanBeOpened,
        NotConnectedToServer,
        AutoOpenChest
    }
    
    /// <summary>
    /// Builds a one-button setup. The ok callback is stored as onYes, so both the ok button and the
    /// close button end up calling it.
    /// </summary>
    private static PanelSetup GetPS(Alert1Button alert, Action onOk = null, bool autoClose = true)
    {
        switch (alert)
        {
        // The gem case shares its header key with the two-button gem alert, but uses separate body
        // and button keys.
        case Alert1Button.NotEnoughGemsGoToShopOk:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_NotEnoughGems_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_NotEnoughGems1Btn_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_NotEnoughGems1Btn_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        case Alert1Button.NotEnoughGoldGoToShopOk:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_NotEnoughGold_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_NotEnoughGold1Btn_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_NotEnoughGold1Btn_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        case Alert1Button.PlayerDisconnected:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_PlayerDisconnect_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_PlayerDisconnect_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_PlayerDisconnect_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        case Alert1Button.NoVideoes:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_NoVideo_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_NoVideo_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_NoVideo_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        case Alert1Button.OnlyActiveChestCanBeOpened:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_OnlyOneChest_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_OnlyOneChest_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_OnlyOneChest_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        case Alert1Button.NotConnectedToServer:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_NotConnectedToServer_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_NotConnectedToServer_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_NotConnectedToServer_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        case Alert1Button.AutoOpenChest:
            return new PanelSetup(
                header:  Localizer.GetString("Alert_AutoChest_Header", TextType.SwipeFighters),
                body:    Localizer.GetString("Alert_AutoChest_Body", TextType.SwipeFighters),
                ok:      Localizer.GetString("Alert_AutoChest_Ok", TextType.SwipeFighters),
                onYes:   onOk, 
                autoClose: autoClose
            );
        // A value not listed above yields null. If that null reaches SetupPanel, SetupPanel
        // returns early without touching the texts or listeners.
        default:
            return null;
        }

    }
    
    /// <summary>
    /// Two-button counterpart of the one-button GetPS. onYes and onNo are kept separate so that yes
    /// and no, and close, can run different actions.
    /// </summary>
    private static PanelSetup GetPS(Alert2Button alert, Action onYes = null, Action onNo = null, bool autoClose = true)
    {
        switch (alert)
        {
        case Alert2Button.NotEnoughGemsGoToShopConfirm:
            return new PanelSetup(
                header: Localizer.GetString("Alert_NotEnoughGems_Header", TextType.SwipeFighters),
                body:   Localizer.GetString("Alert_NotEnoughGems2Btn_Body", TextType.SwipeFighters),
                yes:    Localizer.GetString("Alert_NotEnoughGems2Btn_Yes", TextType.SwipeFighters),
                no:     Localizer.GetString("Alert_NotEnoughGems2Btn_No", TextType.SwipeFighters),
                onYes:  onYes, 
                onNo:   onNo, 
                autoClose: autoClose
            );
        case Alert2Button.NotEnoughCoinsGoToShopConfirm:
            return new PanelSetup(
                header: Localizer.GetString("Alert_NotEnoughCoins_Header", TextType.SwipeFighters),
                body:   Localizer.GetString("Alert_NotEnoughCoins2Btn_Body", TextType.SwipeFighters),
                yes:    Localizer.GetString("Alert_NotEnoughCoins2Btn_Yes", TextType.SwipeFighters),
                no:     Localizer.GetString("Alert_NotEnoughCoins2Btn_No", TextType.SwipeFighters),
                onYes:  onYes, 
                onNo:   onNo, 
                autoClose: autoClose
            );
        case Alert2Button.PushNotificationPermission:
            return new PanelSetup(
                header: Localizer.GetString("Alert_PushNotificationPermission_Header", TextType.SwipeFighters),
                body:   Localizer.GetString("Alert_PushNotificationPermission_Body", TextType.SwipeFighters),
                yes:    Localizer.GetString("Alert_PushNotificationPermission_Yes", TextType.SwipeFighters),
                no:     Localizer.GetString("Alert_PushNotificationPermission_No", TextType.SwipeFighters),
                onYes:  onYes, 
                onNo:   onNo, 
                autoClose: autoClose
            );
        default:
            return null;
        }
    }

    /// <summary>
    /// addCurrentToStack and the resolved setup are forwarded unchanged. The null third argument is
    /// passed to OpenPanel as is.
    /// </summary>
    public static void Open(Alert1Button alert, Action onOk = null, bool addCurrentToStack = true, bool autoClose = true)
    {
        CanvasController.OpenPanel(Panels.Alert.Generic, GetPS(alert, onOk, autoClose), null, addCurrentToStack);
    }
    
    public static void Open(Alert2Button alert, Action onYes = null, Action onNo = null, bool addCurrentToStack = true, bool autoClose = true)
    {
        CanvasController.OpenPanel(Panels.Alert.Generic, GetPS(alert, onYes, onNo, autoClose), null, addCurrentToStack);
    }

    public override void SetupPanel(UI_PanelBase.PanelSetupBase panelData)
    {
        // Data that is null or of another setup type leaves ps null, and the method returns before
        // any text or button is changed.
        ps = panelData as PanelSetup;
        if (ps == null)
            return;
        
        headerText.SetText(ps.header);
        bodyText.SetText(ps.body);

        // Rewires listeners before the buttons are toggled, so handlers from an earlier alert
        // shown on this panel do not pile up.
        ResetButtons();
        
        // The ok button is active only for one-button alerts, and yes and no only for two-button
        // alerts, so exactly one layout is visible.
        okButton.gameObject.SetActive(!ps.twoButton);
        
        yesButton.gameObject.SetActive(ps.twoButton);
        noButton.gameObject.SetActive(ps.twoButton);

        // Both ok and yes take ps.yes, because the one-button constructor stores its ok label in
        // the yes field.
        okButton.SetText(ps.yes);
        
        yesButton.SetText(ps.yes);
        noButton.SetText(ps.no);

    }
    

    /// <summary>
    /// Replaces each button's onClick with a new event object, which drops every listener the old
    /// one held. Each button then gets exactly one handler from this class.
    /// </summary>
    private void ResetButtons()
    {
        closeButton.onClick = new Button.ButtonClickedEvent();
        okButton.onClick = new Button.ButtonClickedEvent();
        noButton.onClick = new Button.ButtonClickedEvent();
        yesButton.onClick = new Button.ButtonClickedEvent();
        
        closeButton.onClick.AddListener(ClickedClose);
        // Ok and yes share ClickedYes, since a one-button setup keeps its callback in onYes.
        okButton.onClick.AddListener(ClickedYes);
        noButton.onClick.AddListener(ClickedNo);
        yesButton.onClick.AddListener(ClickedYes);
    }

    /// <summary>
    /// With auto-close on, the callback is handed to ReturnToPreviousPanel instead of being invoked
    /// here. With auto-close off, it runs at once, and the panel and ps stay in place so later
    /// clicks still work.
    /// </summary>
    private void ClickedYes()
    {
        if (ps.autoClosePanel)
            CanvasController.ReturnToPreviousPanel(ps.onYes);
        else ps.onYes?.Invoke();
        // Runs after the return call, so ps is cleared only once the callback has been handed off.
        if (ps.autoClosePanel) ps = null;
    }

    /// <summary>
    /// Mirrors ClickedYes for onNo. Only the no button reaches it, and that button is visible only
    /// in two-button alerts, where onNo was given.
    /// </summary>
    private void ClickedNo()
    {
        if (ps.autoClosePanel)
            CanvasController.ReturnToPreviousPanel(ps.onNo);
        else ps.onNo?.Invoke();
        if (ps.autoClosePanel) ps = null;
    }

    /// <summary>
    /// Close counts as no for two-button alerts and as ok for one-button ones. For example, closing
    /// PushNotificationPermission routes onNo, while closing NoVideoes routes the ok callback.
    /// </summary>
    private void ClickedClose()
    {
        if (ps.autoClosePanel)
        {
            if (ps.twoButton)   CanvasController.ReturnToPreviousPanel(ps.onNo);
            else                CanvasController.ReturnToPreviousPanel(ps.onYes);
        }
        else
        {
            if (ps.twoButton)   ps.onNo?.Invoke();
            else                ps.onYes?.Invoke();
        }
        
        if (ps.autoClosePanel) ps = null;
    }
    
    /// <summary>
    /// Carries what SetupPanel and the click handlers need. Which constructor is used decides
    /// twoButton, and that drives both the button layout and how close behaves.
    /// </summary>
    public class PanelSetup : PanelSetupBase
    {
        public string header, body;
        public bool twoButton;
        public string yes, no;
        public Action onYes, onNo;
        /// <summary>
        /// Both constructors overwrite this default with their autoClose argument, which itself
        /// defaults to true.
        /// </summary>
        public bool autoClosePanel = true;
        
        public PanelSetup(string header, string body, string yes, string no, Action onYes = null, Action onNo = null, bool autoClose = true)
        {
            this.header = header;
            this.body = body;
            this.yes = yes;
            this.no = no;
            this.onYes = onYes;
            this.onNo = onNo;
            autoClosePanel = autoClose;
            twoButton = true;
        }
        
        /// <summary>
        /// One-button form. The ok label goes into yes, no becomes empty and onNo null, so nothing
        /// on the no path has a callback.
        /// </summary>
        public PanelSetup(string header, string body, string ok, Action onYes = null, bool autoClose = true)
        {
            this.header = header;
            this.body = body;
            yes = ok;
            no = string.Empty;
            this.onYes = onYes;
            onNo = null;
            autoClosePanel = autoClose;
            twoButton = false;
        }
    }
}
