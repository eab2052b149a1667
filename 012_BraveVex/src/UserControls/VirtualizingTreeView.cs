using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls
{
    //--------------------------------------------------
    /// <summary>
    /// The VirtualizingTreeView is an alternative for the TreeView whose item containers
    /// are expanded by default.
    /// </summary>
    [StyleTypedProperty(StyleTargetType = typeof(VirtualizingTreeViewItem), Property = "ItemContainerStyle")]
    public class VirtualizingTreeView : TreeView
    {
        /// <summary>
        /// Subclassing the container is needed so nested levels also use the expanding item type; a
        /// plain TreeViewItem would stop expansion after the first level.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new VirtualizingTreeViewItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Expansion is forced each time a container is prepared, which overrides any
            // IsExpanded value a style set earlier.
            base.PrepareContainerForItemOverride(element, item);
            ((TreeViewItem)element).IsExpanded = true;
        }
    }

    //--------------------------------------------------
    /// <summary>
    /// The VirtualizingTreeViewItem is an alternative for the TreeViewItem whose child containers
    /// are expanded by default.
    /// </summary>
    [StyleTypedProperty(StyleTargetType = typeof(VirtualizingTreeViewItem), Property = "ItemContainerStyle")]
    public class VirtualizingTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new VirtualizingTreeViewItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((TreeViewItem)element).IsExpanded = true;
        }
    }

    //--------------------------------------------------
    /// <summary>
    /// Derived VirtualizingStackPanel which allows bringing an item index into view.
    /// </summary>
    public class ExtendedVirtualizingStackPanel : VirtualizingStackPanel
    {
        /// <summary>
        /// Exposes the protected BringIndexIntoView so callers can scroll a virtualized item into
        /// view by index.
        /// </summary>
        public void BringIntoView(int index)
        {
            this.BringIndexIntoView(index);
        }
    }
}
