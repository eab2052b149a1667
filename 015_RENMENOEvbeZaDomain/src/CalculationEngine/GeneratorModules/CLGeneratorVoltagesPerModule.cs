/*
 * Derives a generator's per-module voltages and adjusted minimum temperature from its PV module
 * and three cell temperatures, and writes the five results back onto the generator. The
 * constructor ties recalculation to changes in the module or any of the three temperatures.
 * IsSourceSetValid gates the run on all four inputs being present, and RequiresCalculationInternal
 * asks for a run when any one of the five outputs is missing. CalculateResultSet stores its
 * container in a field that ApplyResultInternal later reads, so applying depends on a calculation
 * having run first.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Calculation;
using static RENMENO.EvbeZa.Domain.Calculation.GeneratorCalculations;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
    using GeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.GeneratorCalculations;
    public class CLGeneratorVoltagesPerModule : AbstractGeneratorModule
    {

        /// <summary>
        /// Holds the container from the last CalculateResultSet; it stays null until the first
        /// calculation.
        /// </summary>
        private GeneratorCalculations.ResultContainerModVoltage result;

        // constructors
        public CLGeneratorVoltagesPerModule(Generator generator,
            ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(generator, resources, repository)
        {
            // These four registrations match the four inputs read in CalculateResultSet, so
            // changing any of them clears the five outputs.
            Invalidate
                .WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.TempCellMin);
            Invalidate
                .WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.TempCellDesign);
            Invalidate
                .WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.TempCellMax);
            Invalidate
                .WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.PvModule);
        }

        public override void CalculateResultSet()
        {
            // The temperatures are passed in the order min, max, design. Each .Value throws on a
            // null temperature, which is why IsSourceSetValid checks all three first.
            result = GeneratorCalculations.CalculateVoltagesPerModule(Generator.PvModule, Generator.TempCellMin.Value, Generator.TempCellMax.Value, Generator.TempCellDesign.Value);
        }

        public override bool IsSourceSetValid()
        {
            return Generator.PvModule != null &&
                   Generator.TempCellDesign != null &&
                   Generator.TempCellMax != null &&
                   Generator.TempCellMin != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Any single missing output triggers a full recalculation; all five are produced
            // together.
            return Generator.UMod0Tmin == null ||
                   Generator.UModMPPdes == null ||
                   Generator.UModMPPmax == null ||
                   Generator.TempMinAdjusted == null ||
                   Generator.UModMPPmin == null;
        }

        protected override void ApplyResultInternal()
        {
            // Changes are queued here and only pushed by the Flush below, so the five values are
            // published as one batch.
            ChangeEmitter.Add(Generator, x => x.UModMPPmin, result.UModMPPmin);
            ChangeEmitter.Add(Generator, x => x.UModMPPdes, result.UModMPPdes);
            ChangeEmitter.Add(Generator, x => x.UModMPPmax, result.UModMPPmax);
            // UMod0Tmin is filled from the container's UMod0TK member.
            ChangeEmitter.Add(Generator, x => x.UMod0Tmin, result.UMod0TK);
            ChangeEmitter.Add(Generator, x => x.TempMinAdjusted, result.TempMinAdjusted);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Clears the same five outputs that ApplyResultInternal sets, so
            // RequiresCalculationInternal reports true afterwards.
            ChangeEmitter.AddSetNull(Generator, x => x.UMod0Tmin);
            ChangeEmitter.AddSetNull(Generator, x => x.UModMPPdes);
            ChangeEmitter.AddSetNull(Generator, x => x.UModMPPmax);
            ChangeEmitter.AddSetNull(Generator, x => x.UModMPPmin);
            ChangeEmitter.AddSetNull(Generator, x => x.TempMinAdjusted);
            ChangeEmitter.Flush();
        }
    }
}
