namespace BraveVex.Dialogs.CompareLayout
{
    /// <summary>
    /// Item for header column
    /// </summary>
    public class RowHeaderItem : UserControls.MatrixGrid.ExtendedMatrixItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the RowHeaderItem class.
        /// </summary>
        public RowHeaderItem(int row, object value)
            : base(row, 0, value)
        {
        }

        #endregion Construction
        #region Methods

        /// <summary>
        /// Clones the content of the cell
        /// </summary>
        /// <returns>The new cell item</returns>
        public override object Clone()
        {
            // Row headers always sit in column 0, so only the row and the value are passed on.
            RowHeaderItem row = new RowHeaderItem(GridRow, Value);
            row.Copy(this);
            return row;
        }

        #endregion Methods
    }
}
