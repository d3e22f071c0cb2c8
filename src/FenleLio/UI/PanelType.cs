/*
 * Panel layer kinds, implicitly numbered from BackgroundUI as 0 to Overlay as 5 in declaration
 * order.
 */
namespace FenleLio.UI
{
    /// <summary>
    /// Panel types are currently just suggestions of what each type should contain.
    /// </summary>
    public enum PanelType
    {
        BackgroundUI,
        Window,
        ForegroundUI,
        Popup,
        OverlayUI,
        Overlay
    }
}
