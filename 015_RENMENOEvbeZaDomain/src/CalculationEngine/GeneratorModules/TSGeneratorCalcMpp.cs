/*
 * Computes MPP-tracking values for one generator from its MPPCalculationValues inputs, the
 * project's surrounding temperature, the installation kind and the PV module, then writes nine
 * output properties back through ChangeEmitter. The constructor registers what makes the outputs
 * stale. CalculateResultSet stores its result in a field that ApplyResultInternal later reads, so
 * a calculation must run before results are applied. InvalidateResultSetInternal clears the same
 * nine outputs, and any cleared output makes RequiresCalculationInternal ask for a new run.
 */
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
    internal class TSGeneratorCalcMpp : AbstractGeneratorModule
    {
        /// <summary>
        /// Carries the latest calculated set from CalculateResultSet to ApplyResultInternal.
        /// </summary>
        private MPPCalculationValues result;

        public TSGeneratorCalcMpp(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(generator, resources, repository)
        {
            // Changing the installation kind, the module or the EpvIndT input invalidates all nine
            // outputs at once.
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.Installation);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.PvModule);
            Invalidate.WhenTargetObject(Generator.MPPCalculationValues).ChangesItsProperty(x => x.EpvIndT);
        }

        public override void CalculateResultSet()
        {
            // The installation is cast and passed as an integer code.
            result = TimeStepSimulationCalculations.CalcMPPTracking(Generator.MPPCalculationValues, Project.LocationWeatherData.TempSurrounding, (int)Generator.Installation, Generator.PvModule);
        }

        /// <summary>
        /// CalculateResultSet dereferences LocationWeatherData and uses these inputs, so each must
        /// be present before a calculation is attempted.
        /// </summary>
        public override bool IsSourceSetValid()
        {
            return Generator.MPPCalculationValues.EpvIndT != null
                && Generator.MPPCalculationValues.CosPsi != null
                && Project.LocationWeatherData != null
                && Generator.PvModule != null;
        }

        /// <summary>
        /// A single missing output is enough to recompute the whole set.
        /// </summary>
        protected override bool RequiresCalculationInternal()
        {
            return (Generator.MPPCalculationValues.CAQ == null ||
                    Generator.MPPCalculationValues.I0 == null ||
                    Generator.MPPCalculationValues.U0dt == null ||
                    Generator.MPPCalculationValues.IMPPdt == null ||
                    Generator.MPPCalculationValues.UMPPdt == null ||
                    Generator.MPPCalculationValues.EtaMPPdt == null ||
                    Generator.MPPCalculationValues.PMPPmax == null ||
                    Generator.MPPCalculationValues.EModule == null ||
                    Generator.MPPCalculationValues.ISCmax == null);
        }

        protected override void ApplyResultInternal()
        {
            // All nine outputs are queued first and only committed by the Flush at the end.
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.CAQ, result.CAQ);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.I0, result.I0);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.U0dt, result.U0dt);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.IMPPdt, result.IMPPdt);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.UMPPdt, result.UMPPdt);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.EtaMPPdt, result.EtaMPPdt);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.PMPPmax, result.PMPPmax);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.EModule, result.EModule);
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.ISCmax, result.ISCmax);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Nulls exactly the properties that ApplyResultInternal sets, which keeps them in step
            // with RequiresCalculationInternal.
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.CAQ);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.I0);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.U0dt);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.IMPPdt);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.UMPPdt);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.EtaMPPdt);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.PMPPmax);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.EModule);
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.ISCmax);
            ChangeEmitter.Flush();
        }
    }
}
