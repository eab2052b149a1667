/*
 * Header item for a matrix row, always at grid column 0 and holding an InverterType; Clone
 * rebuilds it from its row and value, then calls Copy.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Dialogs.GeneratorMatrix
{
    public class RowHeaderMatrixItem : MatrixItem
    {
        public RowHeaderMatrixItem(int row, InverterType value)
            : base(row, 0, value)
        {
        }

        public override object Clone()
        {
            RowHeaderMatrixItem clone = new RowHeaderMatrixItem(GridRow, (InverterType)Value);
            clone.Copy(this);
            return clone;
        }
    }
}
