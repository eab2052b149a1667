/*
 * Header cell with a null Value, carrying only its position.
 */
namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class TrashHeaderItem : MatrixItem
        {
            public TrashHeaderItem(int rowIndex, int colIndex)
                : base(rowIndex, colIndex, null) { }
        }
}
