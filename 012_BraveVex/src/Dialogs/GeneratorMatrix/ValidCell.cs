/*
 * Grid cell holding an IInverterConfiguration at a row and column; Clone builds a new cell at the
 * same position, casting Value back to that type, then calls Copy.
 */
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Dialogs.GeneratorMatrix
{
    public class ValidCell : MatrixItem
    {
        public ValidCell(int row, int col, IInverterConfiguration value)
            : base(row, col, value)
        {
            
        }

        public override object Clone()
        {
            ValidCell clone = new ValidCell(GridRow, GridColumn, (IInverterConfiguration)Value);
            clone.Copy(this);
            return clone;
        }
    }
}
