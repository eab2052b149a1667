using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs.CompareLayout
{
    /// <summary>
    /// Item to mark a column for deletion
    /// </summary>
    public class DeleteMatrixItem : CompareMatrixItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the DeleteMatrixItem class.
        /// </summary>
        /// <param name="row">The row number</param>
        /// <param name="col">The column number</param>
        /// <param name="value">The content for the item</param>
        /// <param name="subproject">The subproject of the column</param>
        public DeleteMatrixItem(int row, int col, object value, SubprojectPresentationAdapter subproject)
            : base(row, col, value, subproject)
        {
        }

        #endregion Construction
        #region Methods

        /// <summary>
        /// Clones the content of this item
        /// </summary>
        /// <returns>The duplicated item</returns>
        public override object Clone()
        {
            // Clones as a DeleteMatrixItem so that the copy still marks its column for deletion.
            DeleteMatrixItem item = new DeleteMatrixItem(GridRow, GridColumn, Value, Subproject);
            item.Copy(this);
            return item;
        }

        #endregion Methods
    }
}
