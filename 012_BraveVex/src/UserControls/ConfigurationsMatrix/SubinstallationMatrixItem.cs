/*
 * Matrix cell whose Value is a SubinstallationItem, read back through the Subinstallation getter
 * by a cast; position and flags come from MatrixItem.
 */
using System.Windows;
using System.Windows.Controls;
using BraveVex.Dialogs;
using BraveVex.Commands;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class SubinstallationMatrixItem : MatrixItem
        {
            public SubinstallationMatrixItem(int rowIndex, int colIndex, SubinstallationItem value)
                : base(rowIndex, colIndex, value) { }

            public SubinstallationItem Subinstallation { get { return (SubinstallationItem)Value; } }
        }
}
