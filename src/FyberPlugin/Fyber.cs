/*
 * Holds fixed banner size presets for two ad partner networks. Each preset pairs a network name
 * with a width and height. The presets are static readonly fields, built once when their class is
 * first used and then shared by every caller. All presets in a class take that class's single name
 * constant.
 */
using UnityEngine;
using FyberPlugin;

namespace FyberPlugin
{
    public class FacebookNetworkBannerSizes
    {
        /// <summary>
        /// Every preset below passes this name, so changing it renames all three.
        /// </summary>
        private const string NETWORK_NAME = "FacebookAudienceNetwork";
        public static readonly NetworkBannerSize BANNER_50 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(-1,50));
        public static readonly NetworkBannerSize BANNER_90 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(-1, 90));
        /// <summary>
        /// Only this preset in the class gives a positive width; it is a fixed 300 by 250
        /// rectangle.
        /// </summary>
        public static readonly NetworkBannerSize RECTANGLE_HEIGHT_250 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(300, 250));
    }
}

namespace FyberPlugin
{
	public class InMobiNetworkBannerSizes
	{
		/// <summary>
		/// Shared by every preset in this class, so all of them report the same network.
		/// </summary>
		private const string NETWORK_NAME = "Inmobi";
		public static readonly NetworkBannerSize BANNER_168_28 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(168, 28));
		public static readonly NetworkBannerSize BANNER_216_36 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(216, 36));
		public static readonly NetworkBannerSize BANNER_300_50 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(300, 50));
	    public static readonly NetworkBannerSize BANNER_320_48 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 48));
		public static readonly NetworkBannerSize BANNER_320_50 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 50));
		public static readonly NetworkBannerSize BANNER_300_250 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 250));
		public static readonly NetworkBannerSize BANNER_120_600 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(120, 600));
		public static readonly NetworkBannerSize BANNER_468_60 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(468, 60));
		public static readonly NetworkBannerSize BANNER_728_90 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(728, 90));
		public static readonly NetworkBannerSize BANNER_1024_768 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(1024, 768));
		public static readonly NetworkBannerSize BANNER_320_480 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(320, 480));
        public static readonly NetworkBannerSize BANNER_1280_800 = new NetworkBannerSize(NETWORK_NAME, new BannerSize(1280, 800));
	}
}
