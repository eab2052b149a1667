/*
 * Header cell that passes null as Value and carries only its position.
 */
using System.Windows;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class PeakPowerHeaderItem : MatrixItem
        {
            public PeakPowerHeaderItem(int rowIndex, int colIndex)
                : base(rowIndex, colIndex, null) { }
        }
}
