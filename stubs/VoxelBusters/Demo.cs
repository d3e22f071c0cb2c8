// Stand-in for VoxelBusters Native Plugins (its demo scripts' types): the disabled-feature demo base, the address book
// contact and the GUI scroll view, which the demos only declare; they hold nothing.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class AddressBookContact { }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour { }
}

namespace VoxelBusters.Utility
{
    public class GUIScrollView { }
}
