/*
 * The base of every panel's PanelSetup: the data a caller hands to CanvasController.OpenPanel,
 * which passes it to the panel's SetupPanel before showing it.
 */
namespace FenleLio.UI{
	public partial class UI_PanelBase {
		public abstract class PanelSetupBase {}
	}
}
