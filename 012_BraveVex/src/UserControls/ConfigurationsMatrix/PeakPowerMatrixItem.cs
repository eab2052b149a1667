/*
 * Matrix cell holding a SubinstallationItem as its Value, read back by casting through the
 * Subinstallation getter; everything else comes from MatrixItem.
 */
using System.Windows;
using Microsoft.Win32;
using BraveVex.Workbench.ProjectComponents;
using BraveVex.Dialogs;
using BraveVex.Commands;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class PeakPowerMatrixItem : MatrixItem
        {
            public PeakPowerMatrixItem(int rowIndex, int colIndex, SubinstallationItem value)
                : base(rowIndex, colIndex, value)
            { }

            public SubinstallationItem Subinstallation { get { return (SubinstallationItem)Value; } }
        }
}
