/*
 * Menu_Reward: the reward window that opens after a fight and from the reward buttons, with no
 * setup; in its plainest working form it shows and closes back to the panel it opened over.
 */
using FenleLio.UI;

public class UI_Menu_Reward : UI_PanelBase
{
	public void ClickedClose()
	{
		CanvasController.ReturnToPreviousPanel();
	}
}
