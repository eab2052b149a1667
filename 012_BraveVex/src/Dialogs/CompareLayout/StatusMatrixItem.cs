using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs.CompareLayout
{
    /// <summary>
    /// Item for states
    /// </summary>
    public class StatusMatrixItem : CompareMatrixItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the StatusMatrixItem class.
        /// </summary>
        /// <param name="row">The row number</param>
        /// <param name="col">The column number</param>
        /// <param name="value">The state container</param>
        /// <param name="subproject">The subproject of the column</param>
        public StatusMatrixItem(int row, int col, IProjectItemStateContainer value, SubprojectPresentationAdapter subproject)
            : base(row, col, value, subproject)
        {
        }

        #endregion Construction
        #region Methods

        /// <summary>
        /// Clones the content of the item
        /// </summary>
        /// <returns>The duplicated item</returns>
        public override object Clone()
        {
            // The cast requires Value to still be an IProjectItemStateContainer, or the clone
            // throws InvalidCastException.
            StatusMatrixItem item = new StatusMatrixItem(GridRow, GridColumn, (IProjectItemStateContainer)Value, Subproject);
            item.Copy(this);
            return item;
        }

        #endregion Methods
    }
}
