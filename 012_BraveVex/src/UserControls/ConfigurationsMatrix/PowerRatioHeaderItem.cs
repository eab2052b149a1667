/*
 * Header cell with a null Value, carrying only its position.
 */
namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class PowerRatioHeaderItem : MatrixItem
        {
            public PowerRatioHeaderItem(int rowIndex, int colIndex)
                : base(rowIndex, colIndex, null) { }
        }
}
