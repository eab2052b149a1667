/*
 * Computes the total number of modules served by one MPP tracker and stores it in ModulesGenTotal.
 * The total is the number of modules in the connected subgenerator multiplied by the
 * subinstallation's inverter count. Triggers cover InverterCount, the tracker's subgenerator link
 * and the subgenerator's ModulesGen. The result is added to the change emitter and flushed, and
 * invalidation sets it to null in the same way.
 */
using System;

using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;


namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules
{
    public class CLMPPTrackerModulesGenTotal : AbstractMppTrackerModule
    {
        #region Private Members

        /// <summary>
        /// Stays null until CalculateResultSet has run.
        /// </summary>
        private Int32? result;

        #endregion

        #region Constructor

        public CLMPPTrackerModulesGenTotal(MPPTracker mppTracker, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(mppTracker, resources, repository)
        {
            Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.InverterCount);
            Invalidate.WhenTargetObject(this.MppTracker).ChangesItsProperty(x => x.ConnectedSubgenerator);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => this.ConnectedSubgenerator).ChangesItsProperty(x => x.ModulesGen);
        }

        #endregion

        #region Overridden Methods

        public override void CalculateResultSet()
        {
            // Example: with ModulesGen 20 and InverterCount 3, the total is 60. The values are
            // read through MppTracker.ConnectedSubgenerator and MppTracker.Parent.
            this.result = MppTracker.ConnectedSubgenerator.ModulesGen.Value * MppTracker.Parent.InverterCount.Value;
        }

        public override Boolean IsSourceSetValid()
        {
            // These checks cover both .Value reads; a missing subgenerator or an empty count means
            // the module cannot calculate.
            return this.ConnectedSubgenerator != null &&
                   this.ConnectedSubgenerator.ModulesGen.HasValue &&
                   this.Subinstallation.InverterCount.HasValue;
        }

        #endregion

        #region Abstract Method Implementation

        protected override bool RequiresCalculationInternal()
        {
            return (!this.MppTracker.ModulesGenTotal.HasValue);
        }

        protected override void ApplyResultInternal()
        {
            // The value is added to the emitter and then flushed within the same call.
            // Invalidation follows the same add-then-flush pattern.
            ChangeEmitter.Add(this.MppTracker, x => x.ModulesGenTotal, this.result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(this.MppTracker, x => x.ModulesGenTotal);
            ChangeEmitter.Flush();
        }
        #endregion
    }
}
