/*
 * Repairs the catalog references inside a loaded project (location, power grid, module
 * manufacturer and type, inverter, load profile) against the repositories. The constructor plugs
 * six private handlers into delegate properties inherited from ValidationBase, and Adjust passes
 * the project to the inherited CheckProject. Depending on the ValidationState it receives, a
 * handler may replace the project's copy with the repository record, write the project's copy back
 * into the repository, or drop the reference. AdjustInverterType ignores the state and reloads any
 * inverter by ID.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Business.ProjectValidation
{
    public class ProjectAdjuster : ValidationBase
    {
        public ProjectAdjuster(IRepositoryFactory repositories, IManagedEntityFactory factory) : base(repositories, factory)
        {
            HandleLocationState = AdjustProjectLocation;
            HandlePowerGridState = AdjustProjectPowergrid;
            HandleModuleManufacturerState = AdjustModuleManufacturer;
            HandleModuleTypeState = AdjustModuleType;
            HandleInverterTypeState = AdjustInverterType;
            HandleLoadProfileState = AdjustLoadProfile;
        }

        public void Adjust(Project project)
        {
            CheckProject(project);
        }

        private void AdjustProjectLocation(Project project, ValidationState state)
        {
            switch (state)
            {
                case ValidationState.ObsoleteEntity:
                    // An obsolete location is found again by passing its WeatherDataID as the
                    // RENMENO ID, and MaxImbalanceLoad is refreshed from that replacement.
                    project.Location = LocationDb.GetLocationByRenmenoID(project.Location.WeatherDataID);
                    project.MaxImbalanceLoad = project.Location.ImbalanceLoad;
                    break;
                case ValidationState.OutdatedEntity:
                    project.Location = LocationDb.GetLocation(project.Location.LocationID);
                    break;
                case ValidationState.OutdatedDatabase:
                    LocationDb.UpdateLocation(project.Location);
                    break;
                case ValidationState.IncompleteData: //Location is no longer available
                    // Returning here skips the country and region lookup below, which reads
                    // Location.CountryID.
                    project.Location = null;
                    return;
            }
			// Every other state, ValidEntity and Error included, re-derives Country from the
			// location and Region from that country.
			project.Country = CountryDb.GetCountry( project.Location.CountryID );
			project.Region = RegionDb.GetRegion( project.Country.RegionID );
        }

        private void AdjustProjectPowergrid(Project project, ValidationState state) 
        {
            switch (state)
            {
                case ValidationState.ObsoleteEntity:
                    // An obsolete grid is replaced by matching its string voltage against the
                    // catalog, while OutdatedEntity reloads by GridID instead.
                    SetPowerGridFromStringVoltage( project, project.PowerGrid.StringVoltage );
                    break;
                case ValidationState.OutdatedEntity:
                    project.PowerGrid = PowerGridDb.GetPowerGrid(project.PowerGrid.GridID);
                    break;
                case ValidationState.OutdatedDatabase:
                    PowerGridDb.UpdatePowerGrid(project.PowerGrid);
                    break;
            }
        }

        private void SetPowerGridFromStringVoltage( Project project, double stringVoltage)
        {

        	PowerGrid grid = null;
        	// Matching uses exact double equality on StringVoltage.
        	var grids = PowerGridDb.GetPowerGrids().Where( x => x.StringVoltage == stringVoltage ).ToList();

            //in case there's only one grid matching the string voltage yield it.
            if( grids.Count == 1 )
            {
                grid = grids[0];
            }
            //if more than one grids are available (and old grid was deleted)
            //  try to find the default grid of the project location
            //  and check the inverters of all subinstallations -> select it if compatible
            else
            if ( project.Location != null)
            {
            	// This branch is reached when zero or several grids share the voltage and a
            	// location exists. All is true for an empty sequence, so a project with no
            	// inverters gets the default grid. For example, two grids match 400 V and one
            	// inverter's GridCode lacks the default code, so the grid stays null.
            	var gridCode = project.Location.DefaultPowerGrid;
            	var defaultGrid = PowerGridDb.GetPowerGridByGridCode( gridCode );
				var subinstallations = project.Subprojects.SelectMany( x => x.Subinstallations )
            		.Where( x => x.Inverter != null );

            	if( subinstallations.All( x => x.Inverter.GridCode.Contains( project.Location.DefaultPowerGrid ) ) )
            	{
            		grid = defaultGrid;
            	}
            }
        	// If neither branch chose a grid, the project's grid is cleared to null.
        	project.PowerGrid = grid;
        }

        private void AdjustModuleManufacturer(Generator generator, ValidationState state)
        {
            switch (state)
            {
                case ValidationState.IncompleteData:
                    // IncompleteData returns before the module sync below.
                    return;
                case ValidationState.OutdatedEntity:
                    generator.PvManufacturer = ManufacturerDb.GetManufacturerByName(generator.PvManufacturer.Name);
                    break;
                case ValidationState.OutdatedDatabase:
                    ManufacturerDb.UpdateModuleManufacturer(generator.PvManufacturer);
                    break;
            }
            // All other states, ObsoleteEntity and ValidEntity included, copy the manufacturer's
            // ID and name onto the PV module.
            generator.PvModule.ModuleManufacturerID = generator.PvManufacturer.ModuleManufacturerID;
            generator.PvModule.Manufacturer = generator.PvManufacturer.Name;
        }

        private void AdjustModuleType(Generator generator, ValidationState state)
        {
            if (state == ValidationState.ObsoleteEntity)
            {
                // ID is read with .Value, so an obsolete module needs a non-null RENMENO ID or
                // this throws.
                generator.PvModule = ModuleTypeDb.GetModuleTypeByRenmenoId(generator.PvModule.ID.Value);
            }
            else if (state == ValidationState.OutdatedEntity)
            {
                // Outdated modules come from UsedModulesCache keyed by ModuleTypeID rather than
                // from a fresh query.
                generator.PvModule = UsedModulesCache[generator.PvModule.ModuleTypeID];
            }
            else if (state == ValidationState.OutdatedDatabase)
            {
                ModuleTypeDb.UpdateModuleType(generator.PvModule);
            }
            AdjustCellTechnology(generator, state);
        }

        private void AdjustCellTechnology(Generator generator, ValidationState state)
        {
            // Cell technology is reattached and strategies rechosen only for ValidEntity and
            // OutdatedDatabase, where the project's own module object is kept. Replacements from
            // ObsoleteEntity and OutdatedEntity are left as returned.
            if (state == ValidationState.ValidEntity || state == ValidationState.OutdatedDatabase)
            {
                var materialId = generator.PvModule.CellTechnologyID;
                var cellTechnology = ModuleTypeDb.GetMaterial(materialId);
                generator.PvModule.CellTechnology = cellTechnology;
                generator.PvModule.ChooseStrategies();
            }
        }

        /// <summary>
        /// The state argument is not consulted.
        /// </summary>
        private void AdjustInverterType(Subinstallation subinstallation, ValidationState state)
        {
            //adjust against database, we use the ID stored in xml
            if (subinstallation.Inverter != null)
                subinstallation.Inverter = InverterTypeDb.GetInverterType(subinstallation.Inverter.ID);

            //check if the cutoff power is correct -> not later than in the wizard
            //-> Standalone designs are allowed to change the inverter type after fixing the power cutoff
            if (subinstallation.Inverter != null && subinstallation.ACPowerCutoff == 0)
            {
                // A zero cutoff counts as unset and takes the inverter's PInvACmax, so 0 becomes
                // 5000 when PInvACmax is 5000. Any nonzero cutoff is kept.
                subinstallation.ACPowerCutoff = subinstallation.Inverter.PInvACmax;
            }
        }

        /// <summary>
        /// OutdatedEntity reloads by ProfileID, OutdatedDatabase pushes the project's profile into
        /// the repository, and IncompleteData drops it. Other states change nothing.
        /// </summary>
        private void AdjustLoadProfile(Project project, ValidationState state)
        {
            switch (state)
            {
                case ValidationState.OutdatedEntity:
                    project.LoadProfile = LoadProfileDb.GetLoadProfile(project.LoadProfile.ProfileID);
                    break;
                case ValidationState.OutdatedDatabase:
                    LoadProfileDb.UpdateLoadProfile(project.LoadProfile);
                    break;
                case ValidationState.IncompleteData:
                    project.LoadProfile = null;
                    break;
            }
        }
    }
}
