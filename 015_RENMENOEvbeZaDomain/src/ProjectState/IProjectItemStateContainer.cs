/*
 * Contract for a project item's state, subinstallation flags, message text, structured messages
 * and values. PriorizeWith returns a container weighed against another.
 */
namespace RENMENO.EvbeZa.Domain.ProjectState {
    using RENMENO.EvbeZa.Common.Messages;
    using RENMENO.EvbeZa.Domain.ProjectEntities;

    public interface IProjectItemStateContainer {
        ProjectItemState State { get;  }
        SDSubinstallationState SubinstallationState { get; set; }
        string Message { get; }
        IStructuredMessages Messages { get; }
        object[] Values { get; }
        IProjectItemStateContainer PriorizeWith(IProjectItemStateContainer other);
    }
}
