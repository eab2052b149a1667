/*
 * For a subinstallation whose inverter has three phases, puts the full inverter count on each of
 * the three AC phases. For example, an InverterCount of 4 sets ACPhase1, ACPhase2 and ACPhase3 to
 * 4 each. A change to the inverter count or to the inverter triggers invalidation. The calculation
 * runs only while at least one phase count is missing.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class MiscSubinstallationSetFixedInverterCountOnPhasesFor3PhaseInverter : AbstractSubinstallationModule
    {
        /// <summary>
        /// The inverter count that is copied to all three phases.
        /// </summary>
        private int result;

        public MiscSubinstallationSetFixedInverterCountOnPhasesFor3PhaseInverter(Subinstallation subinstallation,
            ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            // Changing the inverter can switch the module between applying and not applying, which
            // depends on PhasesCount.
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.InverterCount);
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.Inverter);
        }

        public override void CalculateResultSet()
        {
            result = Subinstallation.InverterCount.Value;
        }

        public override bool IsSourceSetValid()
        {
            // Inverters that do not have exactly three phases make the source set invalid, so no
            // phase counts are written for them here.
            return Subinstallation.Inverter != null &&
                   Subinstallation.InverterCount != null &&
                   Subinstallation.Inverter.PhasesCount == 3;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Any one missing phase count causes all three to be rewritten with the same value.
            return Subinstallation.ACPhase1InverterCount == null ||
                   Subinstallation.ACPhase2InverterCount == null ||
                   Subinstallation.ACPhase3InverterCount == null;
        }

        protected override void ApplyResultInternal()
        {
            // The same value goes to every phase; the count is not split across phases.
            ChangeEmitter.Add(Subinstallation, x => x.ACPhase1InverterCount, result);
            ChangeEmitter.Add(Subinstallation, x => x.ACPhase2InverterCount, result);
            ChangeEmitter.Add(Subinstallation, x => x.ACPhase3InverterCount, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Clearing happens only while the current inverter is three-phase. After a switch to
            // another inverter type, the existing phase counts are left unchanged.
            if (Subinstallation.Inverter != null && Subinstallation.Inverter.PhasesCount == 3)
            {
                ChangeEmitter.AddSetNull(Subinstallation, x => x.ACPhase1InverterCount);
                ChangeEmitter.AddSetNull(Subinstallation, x => x.ACPhase2InverterCount);
                ChangeEmitter.AddSetNull(Subinstallation, x => x.ACPhase3InverterCount);
                ChangeEmitter.Flush();
            }
        }
    }
}
