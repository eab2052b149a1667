/*
 * Sets an MPP tracker's generator power from the subgenerator it is connected to. That
 * subgenerator's PGen is taken as the per-inverter value and multiplied by the subinstallation's
 * inverter count. For example, a PGen of 5000 and an InverterCount of 3 give PGenPerInverter 5000
 * and PGen 15000. Changes to the inverter count, to the connection, or to the connected
 * subgenerator's PGen invalidate both outputs.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Calculation;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules
{
    public class CLMPPTrackerPGen : AbstractMppTrackerModule
    {


        /// <summary>
        /// Total for the whole subinstallation, which is the per-inverter value times
        /// InverterCount.
        /// </summary>
        private double resultForSubinstallation;
        /// <summary>
        /// Copied unchanged from the connected subgenerator's PGen.
        /// </summary>
        private double resultForSingleInverter;

        // constructors
        public CLMPPTrackerPGen(MPPTracker mppTracker,
            ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(mppTracker, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.InverterCount);
            Invalidate
                .WhenTargetObject(MppTracker)
                .ChangesItsProperty(x => x.ConnectedSubgenerator);
            // The subgenerator is supplied as a delegate, not a value, so the comparison can use
            // whichever subgenerator is connected when a change arrives.
            Invalidate
                .WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator)
                .ChangesItsProperty(x => x.PGen);
        }



        public override void CalculateResultSet()
        {
            resultForSingleInverter = ConnectedSubgenerator.PGen.Value;
            // Depends on IsSourceSetValid having confirmed that both PGen and InverterCount are
            // non-null, because .Value throws otherwise.
            resultForSubinstallation = resultForSingleInverter * Subinstallation.InverterCount.Value;
        }

        public override bool IsSourceSetValid()
        {
            return ConnectedSubgenerator != null &&
                   ConnectedSubgenerator.PGen != null &&
                   Subinstallation.InverterCount != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Either output being null is enough to recompute both.
            return MppTracker.PGen == null ||
                   MppTracker.PGenPerInverter == null;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(MppTracker, x => x.PGen, resultForSubinstallation);
            ChangeEmitter.Add(MppTracker, x => x.PGenPerInverter, resultForSingleInverter);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(MppTracker, x => x.PGen);
            ChangeEmitter.AddSetNull(MppTracker, x => x.PGenPerInverter);
            ChangeEmitter.Flush();

        }



    }
}
