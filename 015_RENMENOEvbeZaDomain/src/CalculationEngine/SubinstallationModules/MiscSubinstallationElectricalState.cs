/*
 * Decides a subinstallation's overall ElectricalState. When subgenerators are connected, each
 * connected MPP tracker's state is fed into a fresh SubinstallationState accumulator. The nominal
 * power ratio is then checked against lower and upper bounds given in percent. With no connected
 * subgenerators, the result is State1 without any checks. The state Init marks the value as not
 * yet calculated: invalidation writes Init and RequiresCalculationInternal looks for it. Changes
 * to the ratio, to either bound, to the tracker list, or to any of this subinstallation's
 * trackers' states trigger a recalculation.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class MiscSubinstallationElectricalState : AbstractSubinstallationModule
    {
        /// <summary>
        /// Outcome of the last calculation, copied into ElectricalState on apply.
        /// </summary>
        private SDSubinstallationState result;

        public MiscSubinstallationElectricalState(Subinstallation subinstallation,
            ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.NomPowerRatioMin);
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.NomPowerRatioMax);
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.NomPowerRatio);
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.MPPTrackers);
            // Covers only trackers belonging to this subinstallation, so a state change in another
            // subinstallation's tracker has no effect here.
            Invalidate
                .WhenAnyObjectOfType<MPPTracker>()
                .ThatIsPartOf(Subinstallation)
                .ChangesItsProperty(x => x.SubinstallationState);
        }


        public override void CalculateResultSet()
        {
            // A new accumulator is created on every run, so nothing from an earlier calculation
            // carries over.
            SubinstallationState state = new SubinstallationState();

            // The branch depends on connected subgenerators, while the loop below iterates the
            // connected trackers.
            if (ConnectedSubgenerators.Count() > 0)
            {
 
                foreach (MPPTracker mppTracker in ConnectedMppTrackers)
                {
                    // Each tracker's state is passed to the same accumulator in turn.
                    state.SetCompleteState(mppTracker.SubinstallationState);
                }

                // The bounds are stored in percent. When both are unset they default to 90 and
                // 110, and the division below turns them into 0.9 and 1.1 before they reach the
                // checks.
                double nomPowerRatioMin = Subinstallation.NomPowerRatioMin ?? 90;
                double nomPowerRatioMax = Subinstallation.NomPowerRatioMax ?? 110;

                state.AddNomPowerRatioCheckLower(Subinstallation.NomPowerRatio.Value, (nomPowerRatioMin / 100));
                state.AddNomPowerRatioCheckUpper(Subinstallation.NomPowerRatio.Value, (nomPowerRatioMax / 100));

                result = state.State;
            }
            else
            {
                // With no connected subgenerators, no tracker states or ratio checks are involved.
                result = SDSubinstallationState.State1;
            }
        }

        public override bool IsSourceSetValid()
        {
            // Every connected tracker must already have a state. NomPowerRatio is required only
            // when at least one tracker is connected; an empty tracker list passes both
            // conditions.
            return ConnectedMppTrackers.All(x => x.SubinstallationState != null) && (ConnectedMppTrackers.Count() == 0 || Subinstallation.NomPowerRatio != null);
        }

        protected override bool RequiresCalculationInternal()
        {
            return Subinstallation.ElectricalState == RENMENO.EvbeZa.Domain.ProjectEntities.SDSubinstallationState.Init;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subinstallation, x => x.ElectricalState, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Writing Init instead of null is what makes RequiresCalculationInternal report true
            // again.
            ChangeEmitter.Add(Subinstallation, x => x.ElectricalState, RENMENO.EvbeZa.Domain.ProjectEntities.SDSubinstallationState.Init);
            ChangeEmitter.Flush();
        }
    }
}
