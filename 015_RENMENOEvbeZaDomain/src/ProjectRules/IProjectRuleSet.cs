/*
 * Contract for a named set of project rules tied to country ids and a grid code. It reports
 * availability and activity for a project and records availability through an emitter.
 */
namespace RENMENO.EvbeZa.Domain.ProjectRules {
    using System;
    using System.Collections.Generic;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    public interface IProjectRuleSet
    {
        string Name { get; }
        IList<IProjectRule> Rules { get; }
        IList<Guid> CountryIds { get; }
        GridCode GridCode { get; }
        void AddProjectRule(IProjectRule rule);
        void SetAvailability(Project target, IChangeEmitter emitter);
        bool IsAvailable(Project target);
        bool IsActive(Project target);
    }
}
