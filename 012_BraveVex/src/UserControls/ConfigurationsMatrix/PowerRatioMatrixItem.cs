/*
 * Matrix cell holding a SubinstallationItem as Value, returned by a cast through Subinstallation;
 * position and flags come from MatrixItem.
 */
using System.Windows;
using Microsoft.Win32;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class PowerRatioMatrixItem : MatrixItem
        {
            public PowerRatioMatrixItem(int rowIndex, int colIndex, SubinstallationItem value)
                : base(rowIndex, colIndex, value)
            { }

            public SubinstallationItem Subinstallation { get { return (SubinstallationItem)Value; } }
        }
}
