/*
 * Derives a subgenerator's MPP current and short-circuit current from its generator's PV module
 * and its string count, and stores them in IGenDCMax and IGenDCSCMax. CalculateResultSet reads
 * StringCount.Value and PvModule without checks, so it relies on IsSourceSetValid having returned
 * true. Results stay in fields until ApplyResultInternal queues and flushes them.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
    using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
    /// <summary>
    /// Berechnung für „Pt.8“: Strom im MPP und im Kurzschlussfall bei Nenneinstrahlung in einem String unter STC-Bedingungen (mit definiertem individuellen IN-Wert)
    /// bzw. der Strom im MPP und im Kurzschlussfall bei Nenneinstrahlung in einem String unter STC-Bedingungen (wenn kein IN bekannt ist).
    /// </summary>
    public class CLSubgeneratorCurrent : AbstractSubgeneratorModule
    {
        /// <summary>
        /// Held between CalculateResultSet and ApplyResultInternal; this field is the MPP current
        /// and the next one is the short-circuit current.
        /// </summary>
        double resultDCCurrent;
        double resultDCSCCurrent;

        public CLSubgeneratorCurrent(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subgenerator, resources, repository)
        {
            // A changed string count or a swapped PV module makes both stored currents stale, so
            // either change triggers invalidation.
            Invalidate.WhenTargetObject(Subgenerator).ChangesItsProperty(x => x.StringCount);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.PvModule);
        }

        public override void CalculateResultSet()
        {
            resultDCCurrent = SubgeneratorCalculations.CalculateGeneratorCurrent(Generator.PvModule.IModMPP, Subgenerator.StringCount.Value);
            resultDCSCCurrent = SubgeneratorCalculations.CalculateMaxCurrentShortCircuit(Generator.PvModule.IModSC, Subgenerator.StringCount.Value);
        }

        public override bool IsSourceSetValid()
        {
            return Subgenerator.StringCount.HasValue && Generator.PvModule != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is needed as soon as either current is null, and both are then
            // rewritten together.
            return Subgenerator.IGenDCMax == null || Subgenerator.IGenDCSCMax == null;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subgenerator, x => x.IGenDCMax, resultDCCurrent);
            // Both values are queued first and written in a single Flush, so the two properties
            // change together.
            ChangeEmitter.Add<Subgenerator, double?>(Subgenerator, x => x.IGenDCSCMax, resultDCSCCurrent);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Nulling both currents makes RequiresCalculationInternal true again, so the next pass
            // recomputes them.
            ChangeEmitter.AddSetNull(Subgenerator, x => x.IGenDCMax);
            ChangeEmitter.AddSetNull(Subgenerator, x => x.IGenDCSCMax);
            ChangeEmitter.Flush();
        }
    }
}
