/*
 * Declares project lifecycle operations (new, load, save, clear, validate), the dirty flag with
 * its change event, and creation or cloning of subprojects, generators and subinstallations.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Business.ProjectValidation;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	public interface IProjectFacade
	{
		void NewProject();
		void LoadProject(string path);
		void SaveProject(string path);
		void ClearProject();
		IList<ValidationMessage> ValidateProject(string path);
		ProjectPresentationAdapter GetProject();
		/// <summary>
		/// The flag is settable, so callers can both mark and clear the dirty state;
		/// ProjectDirtyStateChanged is the event declared beside it.
		/// </summary>
		bool IsProjectDirty { get; set; }
		event Action ProjectDirtyStateChanged;

		SubprojectPresentationAdapter NewSubproject();
		SubprojectPresentationAdapter CloneSubproject(SubprojectPresentationAdapter subproject);

		GeneratorPresentationAdapter NewGenerator();
		GeneratorPresentationAdapter CloneGenerator(GeneratorPresentationAdapter generator);

		SubinstallationPresentationAdapter NewSubinstallation();
		SubinstallationPresentationAdapter CloneSubinstallation(SubinstallationPresentationAdapter subinstallation);

		/// <summary>
		/// Grids are looked up by an int id, unlike the guid ids used elsewhere in these facades.
		/// </summary>
		PowerGridPresentationAdapter GetPowerGrid(int gridId);
		IList<PowerGridPresentationAdapter> GetPowerGrids();
	}
}
