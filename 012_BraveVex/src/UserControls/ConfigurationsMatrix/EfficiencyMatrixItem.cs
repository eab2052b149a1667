/*
 * Matrix cell whose Value is a SubinstallationItem, read back through the Subinstallation getter
 * by a cast; position and flags come from MatrixItem.
 */
using System.Windows;
using Microsoft.Win32;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class EfficiencyMatrixItem : MatrixItem
        {
            public EfficiencyMatrixItem(int rowIndex, int colIndex, SubinstallationItem value)
                : base(rowIndex, colIndex, value)
            { }

            public SubinstallationItem Subinstallation { get { return (SubinstallationItem)Value; } }
        }
}
