/*
 * Header cell with a null Value, carrying only its grid position.
 */
namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class EfficiencyHeaderItem : MatrixItem
        {
            public EfficiencyHeaderItem(int rowIndex, int colIndex)
                : base(rowIndex, colIndex, null) { }
        }
}
