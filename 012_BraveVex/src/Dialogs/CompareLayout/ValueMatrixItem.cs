using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.Dialogs.CompareLayout
{
    /// <summary>
    /// Item for result values
    /// </summary>
    public class ValueMatrixItem : CompareMatrixItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the ValueMatrixItem class.
        /// </summary>
        /// <param name="row">The row number</param>
        /// <param name="col">The column number</param>
        /// <param name="value">The result container</param>
        /// <param name="subproject">The subproject of the column</param>
        public ValueMatrixItem(int row, int col, IValueContainer value, SubprojectPresentationAdapter subproject)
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
            // The cast back to IValueContainer throws if Value was replaced with some other type
            // after construction.
            ValueMatrixItem item = new ValueMatrixItem(GridRow, GridColumn, (IValueContainer)Value, Subproject);
            item.Copy(this);
            return item;
        }

        #endregion Methods
    }
}
