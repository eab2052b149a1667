/*
 * Registers the calculation modules that run for one MPP tracker. AddModules builds seven modules,
 * each given the tracker together with the resource provider and entity repository kept by the
 * base class, and passes each to the add callback. InitChildTriggers registers nothing, so
 * trackers get no child-collection triggers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    /// <summary>
    /// Binds the generic calculation base to MPPTracker, so both overrides below receive the
    /// tracker being calculated.
    /// </summary>
    public class MppTrackerCalculations : AbstractSunnyCalculations<MPPTracker>
    {
        public MppTrackerCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources)
            : base(entityRepository, calculationResources)
        {
        }

        /// <summary>
        /// Every module gets the same tracker, resources and repository instances.
        /// </summary>
        protected override void AddModules(MPPTracker forEntity, Action<ICalculationModule> add)
        {
            add(new CableLossesDC(forEntity, this.CalculationResources, this.EntityRepository));
            add(new CableLossesDCPrerequisites(forEntity, this.CalculationResources, this.EntityRepository));
            add(new CableStatisticsDc(forEntity, this.CalculationResources, this.EntityRepository));
            add(new CLMPPTrackerMaxCurrentPermOnInput(forEntity, this.CalculationResources, this.EntityRepository));
            add(new CLMPPTrackerModulesGenTotal(forEntity, this.CalculationResources, this.EntityRepository));
            add(new CLMPPTrackerPGen(forEntity, this.CalculationResources, this.EntityRepository));
            add(new MiscSubinstallationState(forEntity, this.CalculationResources, this.EntityRepository));
        }

        /// <summary>
        /// The empty body means the init callback is never called for trackers.
        /// </summary>
        protected override void InitChildTriggers(MPPTracker forEntity, Action<INotifyCollectionChanged, Func<ISunnyCalculations>, Func<System.Collections.IEnumerable>, Action<ISunnyCalculations, object>> init)
        {
        }
    }
}
