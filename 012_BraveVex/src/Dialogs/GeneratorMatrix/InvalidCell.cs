/*
 * Cell marking an invalid grid position, holding a null value; Clone recreates it at the same row
 * and column, then calls Copy.
 */
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Dialogs.GeneratorMatrix
{
    public class InvalidCell : MatrixItem
    {
        public InvalidCell(int row, int col)
            : base(row, col, null)
        {
            
        }

        public override object Clone()
        {
            InvalidCell clone = new InvalidCell(GridRow, GridColumn);
            clone.Copy(this);
            return clone;
        }
    }
}
