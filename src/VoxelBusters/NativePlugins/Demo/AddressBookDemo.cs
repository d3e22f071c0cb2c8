/*
 * Declares the address book demo's fields on an NPDisabledFeatureDemo base: two Inspector-tunable
 * layout values, plus contact data, pictures and a scroll view that no shown method uses.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
    /// <summary>
    /// Adds the address book demo on ui controller.
    /// </summary>
    public class AddressBookDemo : NPDisabledFeatureDemo
    {
        #region Fields

        [SerializeField]
        [Tooltip ("Height of each contact row.")]
        private float m_eachRowHeight	            = 150f;

        [SerializeField]
        [Tooltip ("Number of rows to be rendered.")]
        private int m_maxContactsToRender	        = 50;

        /// <summary>
        /// Not serialized, so it gets no Inspector value and starts at zero.
        /// </summary>
        private float m_eachColumnWidth;
        
        private AddressBookContact[] m_contactsInfo;
        
        private Texture[]   m_contactPictures;

        private GUIScrollView m_contactsScrollView;
        #endregion
    }
}
