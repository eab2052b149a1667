/*
 * Extends a matrix cell with zebra-row and bold flags, and its Clone yields this type with both
 * flags copied after the base spans and bound selection states.
 */
using System.Windows;

namespace BraveVex.UserControls.MatrixGrid
{
    public class ExtendedMatrixItem : MatrixItem
    {
        public bool IsZebraRow { get; set; }

        public bool IsBold { get; set; }

        public ExtendedMatrixItem(int row, int col, object value) :
            base(row, col, value)
        {
        }

        public override object Clone()
        {
            ExtendedMatrixItem m = new ExtendedMatrixItem(GridRow, GridColumn, Value);
            m.Copy(this);

            return m;
        }

        protected void Copy(ExtendedMatrixItem item)
        {
            base.Copy(item);

            this.IsZebraRow = item.IsZebraRow;
            this.IsBold = item.IsBold;
        }
    }
}
