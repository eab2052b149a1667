/*
 * Matrix cell holding a SubinstallationItem as its Value, returned by a cast through
 * Subinstallation; position and flags come from MatrixItem.
 */
using System.Windows;
using System.Windows.Controls;
using BraveVex.Dialogs;
using BraveVex.Commands;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class TrashMatrixItem : MatrixItem
        {
            public TrashMatrixItem(int rowIndex, int colIndex, SubinstallationItem value)
                : base(rowIndex, colIndex, value) { }
            public SubinstallationItem Subinstallation { get { return (SubinstallationItem)Value; } }
        }
}
