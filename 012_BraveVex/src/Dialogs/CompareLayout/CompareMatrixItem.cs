using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs.CompareLayout
{
    /// <summary>
    /// Item for the compare matrix
    /// </summary>
    public class CompareMatrixItem : UserControls.MatrixGrid.ExtendedMatrixItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the CompareMatrixItem class.
        /// </summary>
        /// <param name="row">The row number</param>
        /// <param name="col">The column number</param>
        /// <param name="value">The content for the item</param>
        /// <param name="subproject">The subproject of the column</param>
        public CompareMatrixItem(int row, int col, object value, SubprojectPresentationAdapter subproject)
            : base(row, col, value)
        {
            // Each column belongs to one subproject, and every cell in that column keeps a
            // reference to it.
            Subproject = subproject;
        }

        #endregion Construction
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether all columns shall be fixed
        /// </summary>
        public bool IsFixedColumn { get; set; }

        /// <summary>
        /// Gets the current subproject
        /// </summary>
        public SubprojectPresentationAdapter Subproject { get; private set; }

        #endregion Properties
        #region Methods

        /// <summary>
        /// Clones the content of this item
        /// </summary>
        /// <returns>The duplicated item</returns>
        public override object Clone()
        {
            // The constructor sets only the position, value and subproject, so Copy is needed to
            // carry the remaining state.
            CompareMatrixItem item = new CompareMatrixItem(GridRow, GridColumn, Value, Subproject);
            item.Copy(this);
            return item;
        }

        /// <summary>
        /// Copies the content of one matrix cell to another
        /// </summary>
        /// <param name="item">The matrix cell</param>
        protected void Copy(CompareMatrixItem item)
        {
            // Copies the base cell state first, then the compare-specific fields; the subproject
            // reference is shared, not duplicated.
            base.Copy(item);
            IsFixedColumn = item.IsFixedColumn;
            Subproject = item.Subproject;
        }

        #endregion Methods
    }
}
