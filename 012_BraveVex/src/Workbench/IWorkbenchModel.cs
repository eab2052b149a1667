/*
 * Workbench tree contract linking each node to Parent and Children and passing selection changes
 * between nodes.
 */
using RENMENO.EvbeZa.Common;

namespace BraveVex.Workbench
{
    /// <summary>
    /// Numbering starts at 1, so Subinstallation is 4, and default(EntityType) is 0, which no
    /// member names.
    /// </summary>
    public enum EntityType { Project = 1, Subproject, Generator, Subinstallation }

    public interface IWorkbenchModel
    {
        INotifyingList<IWorkbenchModel> Children { get; }
        IWorkbenchModel Parent{ get; }
        void PropagateSelectionChange(IWorkbenchModel selectedItem);
        void HandleSelectionChange(IWorkbenchModel selectedItem);
    }
}
