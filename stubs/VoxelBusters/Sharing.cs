// Stand-in for VoxelBusters Native Plugins sharing: logs what would be shared and reports the share sheet
// closed on a later frame.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareOptions { MESSAGE, MAIL, FB, TWITTER, WHATSAPP }
    public enum eShareResult { CLOSED }

    public class ShareSheet
    {
        public string Text { get; set; }
        public string URL { get; set; }
        public eShareOptions[] ExcludedShareOptions { get; set; }
    }

    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult result);

        public void ShowView(ShareSheet shareView, SharingCompletion onCompletion)
        {
            Debug.Log("Sharing: " + shareView.Text + " " + shareView.URL);
            StandIn.Later(() => { if (onCompletion != null) onCompletion(eShareResult.CLOSED); });
        }
    }

    public class NPBinding
    {
        public static Sharing Sharing { get; } = new Sharing();
    }
}
