/*
 * Declares a network connectivity demo that adds nothing to its NPDisabledFeatureDemo base.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using VoxelBusters.Utility.UnityGUI.MENU;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NetworkConnectivityDemo : NPDisabledFeatureDemo
	{
	}
}
