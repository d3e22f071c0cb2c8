/*
 * Panel type that adds nothing to UI_PanelBase.
 */
using FenleLio.UI;

public class UI_Menu_Loader : UI_PanelBase
{
}
