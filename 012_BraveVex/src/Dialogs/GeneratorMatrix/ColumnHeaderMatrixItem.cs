/*
 * Header item for a matrix column, always at grid row 0 and holding an IMatrixColumn; Clone
 * rebuilds it from its column and value, then calls Copy with the source.
 */
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Dialogs.GeneratorMatrix
{
    public class ColumnHeaderMatrixItem : MatrixItem
    {
        public ColumnHeaderMatrixItem(int col, IMatrixColumn value)
            : base(0, col, value)
        {
        }

        public override object Clone()
        {
            ColumnHeaderMatrixItem clone = new ColumnHeaderMatrixItem (GridColumn, (IMatrixColumn)Value);
            clone.Copy(this);
            return clone;
        }
    }
}
