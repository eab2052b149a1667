/*
 * Header cell with a null Value; only the position given to its constructor distinguishes it.
 */
using BraveVex.Dialogs;
using BraveVex.Commands;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class TopLeftHeaderItem : MatrixItem
        {
            public TopLeftHeaderItem(int rowIndex, int colIndex)
                : base(rowIndex, colIndex, null) { }
        }
}
