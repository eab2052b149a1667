/*
 * Matrix cell whose Value is a collection of MPPTrackerItem entries, exposed as MppTrackers by a
 * cast, and which also keeps a SubinstallationItem that only the constructor sets.
 */
using System.Collections.ObjectModel;
using System.Media;
using BraveVex.Dialogs;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
    public class MppTrackerMatrixItem : MatrixItem
    {
        public MppTrackerMatrixItem(int rowIndex, int colIndex, SubinstallationItem subinstallation, ObservableCollection<MPPTrackerItem> value) : base(rowIndex, colIndex, value)
        {
            Subinstallation     = subinstallation;
        }
        public ObservableCollection<MPPTrackerItem> MppTrackers { get { return (ObservableCollection<MPPTrackerItem>)Value; } }
        public SubinstallationItem Subinstallation { get; private set; }
    }
}
