/*
 * Computes a radiation time series for one generator from the project's location data, its weather
 * data and location factor, plus the generator's inclination and its CosPsi values. It stores the
 * series as EpvIndT on the generator's MPPCalculationValues. CalculateResultSet fills the result
 * field, and ApplyResultInternal then writes that field. A change to CosPsi clears EpvIndT, which
 * makes RequiresCalculationInternal report true again.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules {
    class TSGeneratorRadiation : AbstractGeneratorModule {
        public TSGeneratorRadiation(ProjectEntities.Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(generator, resources, repository) {
                Invalidate.WhenTargetObject(Generator.MPPCalculationValues).ChangesItsProperty(x => x.CosPsi);
        }

        /// <summary>
        /// Holds the series between CalculateResultSet and ApplyResultInternal; it is null until
        /// the first calculation.
        /// </summary>
        private double[] result;

        public override void CalculateResultSet() {
            result = TimeStepSimulationCalculations.CalcRadiation(Project.LocationCalculationValues, Project.LocationWeatherData, Generator.MPPCalculationValues.CosPsi, Project.Location.Factor, Generator.Inclination.Value);
        }

        public override bool IsSourceSetValid() {
            if ((Project.LocationCalculationValues == null) || (Project.LocationWeatherData == null) || (Project.Location == null)) return false;
            // CalculateResultSet reads Inclination with .Value, so a missing inclination has to
            // stop the calculation here.
            if (!Generator.Inclination.HasValue) return false;
            return Generator.MPPCalculationValues.CosPsi != null;
        }

        protected override bool RequiresCalculationInternal() {
            return Generator.MPPCalculationValues.EpvIndT == null;
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Generator.MPPCalculationValues, x => x.EpvIndT, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull(Generator.MPPCalculationValues, x => x.EpvIndT);
            ChangeEmitter.Flush();
        }
    }
}
