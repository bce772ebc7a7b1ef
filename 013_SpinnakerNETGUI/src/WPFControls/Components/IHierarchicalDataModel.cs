using System.Collections;

namespace SpinnakerNET.GUI.WPFControls.Components
{
    /// <summary>
    /// The data behind a TreeList: the items under each item.
    /// </summary>
    interface IHierarchicalDataModel
    {
        /// <summary>
        /// The items under parent, or the top items when parent is null.
        /// </summary>
        IEnumerable GetChildren(object parent);

        bool HasChildren(object parent);
    }
}
