using RENMENO.EvbeZa.Common;

namespace BraveVex.Dialogs.ModuleTypeTree
{
    /// <summary>
    /// Represents an item which can be contained in a tree view.
    /// </summary>
    public class AbstractTreeViewItem : AbstractChangeNotifying
    {
        /// <summary>
        /// Backing fields for properties that tree views bind to two-way.
        /// </summary>
        private bool isExpanded;
        private bool isSelected;

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Visible by default, so items only disappear when set hidden, for example by filtering.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTreeViewItem"/> class.
        /// </summary>
        /// <param name="header">The header.</param>
        public AbstractTreeViewItem(string header)
        {
            // Header has no change notification, so it is meant to be set before the item is
            // bound.
            Header = header;
        }
    }
}
