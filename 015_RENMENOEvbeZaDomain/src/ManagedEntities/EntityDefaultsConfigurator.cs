/*
 * Fills new project entities with default values before handing each one to the base configurator.
 * Projects get grid and temperature defaults, locations a nominal power window, and generators a
 * roof installation with ten modules. Trackers, subinstallations and the project's second AC cable
 * get default cables. These depend on the user's linear measurement system, read through an
 * optional callback with SI as the fallback.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.CalculationLib;
using System;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public class EntityDefaultsConfigurator : EntityConfigurator
    {
        /// <summary>
        /// A null callback means default cables use SI units.
        /// </summary>
        private Func<Settings.UserSettings> getUserSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityDefaultsConfigurator"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="getUserSettings">A function to get the user settings. (Optional)</param>
        public EntityDefaultsConfigurator(IManagedEntityFactory factory, Func<UserSettings> getUserSettings) : base(factory)
        {
            this.getUserSettings = getUserSettings;
        }

        protected override void ConfigureProject(Project project)
        {
            // The defaults are set before base.ConfigureProject runs, so the base logic sees them.
            project.MediumGridVoltage = 20000;
            project.GridVoltageTolerance = 0.1;
            project.DemandsMaxImbalanceLoad = true;
            project.MaxImbalanceLoad = 0;
            project.DefaultPowerFactor = 1;
            project.CellMinimumTemperature = -10;
            project.CellDesignTemperature = 50;
            project.CellMaximumTemperature = 70;
            project.LocalMinimumTemperature = -10;
            project.LocalDesignTemperature = 25;
            project.LocalMaximumTemperature = 40;

            // The second AC cable starts from the unit-system default but with a length of 0.
            project.CableAc2 = GetDefaultCable();
            project.CableAc2.Length = 0;

            project.UsesVDEARN4105 = true;
            project.UsesEEG2012 = true;

            base.ConfigureProject(project);
        }

        private Cable GetDefaultCable()
        {
            return Cable.GetDefault(this.GetMetricSystem());
        }

        private Common.UnitsOfMeasure.UnitOfMeasureSystem GetMetricSystem()
        {
            // The callback is invoked for every default cable, so a changed setting applies to the
            // next entity configured.
            if (this.getUserSettings != null)
            {
                Settings.UserSettings settings = this.getUserSettings();
                return settings.LinearMeasurementSystem;
            }

            return Common.UnitsOfMeasure.UnitOfMeasureSystem.SI;
        }

        protected override void ConfigureLocation(Location location)
        {
            location.NomPowerFrom = 90;
            location.NomPowerTo = 110;

            base.ConfigureLocation(location);
        }

        protected override void ConfigureGenerator(Generator generator)
        {
            generator.Installation = SDPvInstallation.ROOF;
            generator.ModuleCount = 10;

            base.ConfigureGenerator(generator);
        }

        protected override void ConfigureMppTracker(MPPTracker tracker)
        {
            tracker.CableDC = this.GetDefaultCable();

            base.ConfigureMppTracker(tracker);
        }

        protected override void ConfigureSubinstallation(Subinstallation subInst)
        {
            subInst.CableAC1 = this.GetDefaultCable();
            subInst.CustomPowerFactor = 1;
            subInst.ACPhase1InverterCount = 0;
            subInst.ACPhase2InverterCount = 0;
            subInst.ACPhase3InverterCount = 0;

            base.ConfigureSubinstallation(subInst);
        }
    }
}
