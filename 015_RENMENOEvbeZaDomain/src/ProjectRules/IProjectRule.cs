/*
 * Contract for a project rule that belongs to a rule set and reports whether entity events affect
 * it. It applies to or resets a project through a change emitter and a list of global domain
 * events.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.ProjectRules {
    public interface IProjectRule {
        IProjectRuleSet RuleSet { get; set; }
        bool ApplyOnInitialization { get; }
        bool IsActive { get; }
        
        bool IsAffectedBy(IEnumerable<EntityEvent> events);
        void Apply(Project onProject, IChangeEmitter emitter, IList<GlobalDomainEvents> eventQueue);
        void Reset(Project onProject, IChangeEmitter emitter, IList<GlobalDomainEvents> eventQueue);
        void VerifyOnChangedProperty(System.Type parentType, string propertyName);        
    }
}
