namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Internationalization;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

	///<summary>
	/// Interface used to perform GUI operations on the project 
	///</summary>
	public interface IProjectOperations
	{
		#region Project

		/// <summary>
		/// Gets or sets the translation manager used to send notifications to the adapters for translation updates.
		/// </summary>
		ITranslationManager TranslationManager { get; set; }

		/// <summary>
		/// Gets the project id.
		/// </summary>
		/// <returns></returns>
		long GetProjectId();

		/// <summary>
		/// Calculates the project.
		/// </summary>
		void Calculate();

		/// <summary>
		/// Gets the new project managed id.
		/// </summary>
		/// <returns></returns>
		long GetNewProject();

		/// <summary>
		/// Sets the locality of the project. Checks for implicit locality changes.
		/// </summary>
		/// <param name="countryManagedId">The country managed id of the new project locality.</param>
		/// <param name="locationManagedId">The location managed id of the new project locality.</param>
		/// <param name="applyOrientationProposal">Indicates whether to apply a proposal for new orientation values.</param>
		void SetCountryAndLocation(KeepAliveToken countryManagedId, KeepAliveToken locationManagedId, bool applyOrientationProposal);

		/// <summary>
		/// Sets the default power grid of the project.
		/// </summary>
		/// <param name="powerGridManagedId">The managed id of the new power grid.</param>
		void SetPowerGrid(KeepAliveToken powerGridManagedId);

		/// <summary>
		/// Sets the default load profile of the project.
		/// </summary>
		/// <param name="loadProfileManagedId">The managed id of the new load profile.</param>
		void SetLoadProfile(KeepAliveToken loadProfileManagedId);

		#endregion

		#region Subprojects

		/// <summary>
		/// Adds a subproject to the project.
		/// </summary>
		/// <param name="subprojectId">The managed id of the new subproject.</param>
		void AddSubproject(KeepAliveToken subprojectId);

		/// <summary>
		/// Removes a subproject from the project.
		/// </summary>
		/// <param name="subprojectId">The managed id of the subproject that should be removed.</param>
		void RemoveSubproject(long subprojectId);

		/// <summary>
		/// Adds a virtual subproject to the project.
		/// </summary>
		/// <param name="subprojectAdapter">The virtual subproject that should be added.</param>
		void AddVirtualSubproject(SubprojectPresentationAdapter subprojectAdapter);

		/// <summary>
		/// Changes a virtual subproject in a project to a writable subproject.
		/// </summary>
		/// <param name="subprojectAdapter">The writable subproject in the main project.</param>
		/// <param name="virtualSubprojectAdapter">The virtual subproject that should be changed.</param>
		void SwapVirtualSubproject(SubprojectPresentationAdapter subprojectAdapter, SubprojectPresentationAdapter virtualSubprojectAdapter);

		/// <summary>
		/// Creates a subproject copy of a virtual subproject.
		/// </summary>
		/// <param name="subprojectAdapter">The subproject in the main project</param>
		/// <param name="virtualSubprojectAdapter">The virtual subproject that should be copied.</param>
		void ApplyVirtualSubproject(SubprojectPresentationAdapter subprojectAdapter, SubprojectPresentationAdapter virtualSubprojectAdapter);

		/// <summary>
		/// Gets the estimated power factor.
		/// </summary>
		/// <param name="subproject">The subproject.</param>
		/// <returns></returns>
		double GetEstimatedPowerFactor(SubprojectPresentationAdapter subproject);

		#endregion

		#region Generators

		/// <summary>
		/// Adds the generator to the specivied subproject.
		/// </summary>
		/// <param name="subprojectId">The id of the subproject to which the subgenerator should be added.</param>
		/// <param name="generatorId">The id of the generator.</param>
		void AddGenerator(long subprojectId, KeepAliveToken generatorId);

		/// <summary>
		/// Gets the name of the generator.
		/// </summary>
		/// <param name="subprojectId">The subproject id.</param>
		/// <returns></returns>
		string GetGeneratorName(long subprojectId);

		/// <summary>
		/// Removes the generator from its subproject.
		/// </summary>
		/// <param name="generatorId"></param>
		void RemoveGenerator(long generatorId);

		#endregion

		#region Generator/Subgenerator Connections

		/// <summary>
		/// Connects the subgenerator to the generator.
		/// </summary>
		/// <param name="subgeneratorId">The subgenerator ID.</param>
		/// <param name="mppTrackerId">The mpp tracker id.</param>
		/// <param name="generatorId">The generator id.</param>
		void ConnectSubgenerator(KeepAliveToken subgeneratorId, long mppTrackerId, long generatorId);

		/// <summary>
		/// Creates an connected the subgenerator.
		/// </summary>
		/// <param name="mppTrackerId">The mpp tracker id.</param>
		/// <param name="generatorId">The generator id.</param>
		/// <returns></returns>
		KeepAliveToken CreateConnectedSubgenerator(KeepAliveToken mppTrackerId, KeepAliveToken generatorId);

		/// <summary>
		/// Disconnects the subgenerator from its generator.
		/// </summary>
		/// <param name="subgeneratorId">The subgenerator id.</param>
		void DisconnectSubgenerator(long subgeneratorId);
		#endregion

		#region Subinstallations
		/// <summary>
		/// Adds a new subinstallation to the specified subproject
		/// </summary>
		/// <param name="subprojectId">The subproject id.</param>
		/// <param name="subInstallationId">The subinstallation id.</param>
		void AddSubinstallation(long subprojectId, KeepAliveToken subInstallationId);

		/// <summary>
		/// Creates a subinstallation for the specified inverter type and generator.
		/// </summary>
		/// <param name="inverterTypeToken">The inverter type token.</param>
		/// <param name="generatorToken">The generator token.</param>
		KeepAliveToken CreateConnectedSubinstallation(KeepAliveToken inverterTypeToken, KeepAliveToken generatorToken);

		/// <summary>
		/// Sets the inverter type on subinstallation.
		/// </summary>
		/// <param name="subinstallationId">The subinstallation id.</param>
		/// <param name="inverterTypeId">The inverter type id.</param>
		void SetInverterTypeOnSubinstallation(long subinstallationId, KeepAliveToken inverterTypeId);

		/// <summary>
		/// Removes the subinstallation.
		/// </summary>
		/// <param name="subInstallationId">The subinstallation id.</param>
		void RemoveSubinstallation(long subInstallationId);
		#endregion

		/// <summary>
		/// Gets the new generator with proposals.
		/// </summary>
		/// <returns></returns>
		KeepAliveToken GetNewGeneratorWithProposals();

		/// <summary>
		/// Gets the new subgenerator with proposals.
		/// </summary>
		/// <param name="targetMppTrackerId">The target mpp tracker id.</param>
		/// <param name="targetedGeneratorId">The targeted generator id.</param>
		/// <returns></returns>
		KeepAliveToken GetNewSubgeneratorWithProposals(long targetMppTrackerId, long targetedGeneratorId);

		/// <summary>
		/// Gets the new subinstallation with proposals.
		/// </summary>
		/// <param name="inverterTypeId">The inverter type id.</param>
		/// <returns></returns>
		KeepAliveToken GetNewSubinstallationWithProposals(KeepAliveToken inverterTypeId);
	}

}
