namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System;
	using System.ComponentModel;

	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.Settings;
	using RENMENO.EvbeZa.Domain.Validation;
	using RENMENO.EvbeZa.Internationalization;

	/// <summary>
	/// This interface represents an adapter for the GUI. Every entity who belongs to 
	/// the business logic will have an special adapter. This adapter is the communication point 
	/// between the GUI and the business logic. It offers getter and setter methods for the entity properites 
	/// and the possibility to convert and validate values. 
	/// There are several implementations of this interface. As the convert and validate behavior
	/// differs between various entity types, the implementations are also different.
	/// </summary>
	public interface IManagedEntityPresentationAdapter : INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Event is raised, after the adapter has been disconnected.
		/// </summary>
		event EventHandler Disconnected;

		/// <summary>
		/// Event is raised when the GUI must be updated.
		/// </summary>
		event EventHandler UpdateRequested;

		/// <summary>
		/// Event is raised when the entity was updated, so that the underlying entity is again identical to what the GUI displays.
		/// </summary>
		event Action<IManagedEntityPresentationAdapter> EntityUpdated;

		/// <summary>
		/// Gets the parent of this adapter.
		/// </summary>
		IManagedEntityPresentationAdapter Parent { get; set; }

		/// <summary>
		/// Gets the root of the entity hierarchy.
		/// </summary>
		IManagedEntityPresentationAdapter Root { get; }

		/// <summary>
		/// indicates that all uncommitted changes are committed every time, a change is done
		/// </summary>
		bool AutoCommit { get; set; }

		/// <summary>
		/// indicates whether the committed changes were caused by a gui change
		/// </summary>
		bool AutoCommitSuggested { get; }

		/// <summary>
		/// gets a value indicating whether uncommitted changes are available
		/// </summary>
		bool HasUncommittedChanges { get; }

		/// <summary>
		/// gets or sets a value indicating whether changes related to results are updated without committing
		/// </summary>
		bool AutoUpdate { get; set; }

		/// <summary>
		/// Validates and commits all pending changes.
		/// </summary>
		/// <returns>The result of the validation.</returns>
		ValidationMessages Commit();

		/// <summary>
		/// Validates all pending changes.
		/// </summary>
		/// <returns>The result of the validation.</returns>
		ValidationMessages Validate();

		/// <summary>
		/// Updates the results.
		/// </summary>
		void Update();

		/// <summary>
		/// Gets a value indicating whether this instance is disconnected.
		/// </summary>
		/// <value><c>true</c> if this instance is disconnected; otherwise, <c>false</c>.</value>
		bool IsDisconnected { get; }

		/// <summary>
		/// Gets the id of the underlying managed entity.
		/// </summary>
		/// <value>The id.</value>
		long ManagedEntityId { get; }

		/// <summary>
		/// This method should call the method Translate() on all child-adapters (Must be explicitly called!).
		/// Generic class PropertyTranslator is recommended for translations.
		/// </summary>
		ITranslationManager TranslationManager { get; set; }

		///<summary>
		/// Triggers the translation mechanism of the adapter.
		/// </summary>
		///<seealso cref="TranslationManager"/>
		///<seealso cref="PropertyTranslator" />
		void Translate();

		/// <summary>
		/// Connects to business logic.
		/// </summary>
		/// <param name="guiBusinessFacade">The GUI business facade.</param>
		/// <param name="funGetUserSettings">The function that returns the UserSettings matching the requirements of the UserSettings.</param>
		void ConnectToBusinessLogic(IGuiBusinessFacade guiBusinessFacade, Func<UserSettings> funGetUserSettings);

		/// <summary>
		/// Gets the keep-alive token.
		/// </summary>
		KeepAliveToken KeepAliveToken { get; }

		///<summary>
		/// completely initializes the adapter
		///</summary>
		void Init();

		/// <summary>
		/// Synchronizes this instance.
		/// </summary>
		void Synchronize();

		/// <summary>
		/// Event which gets fired if a property changed after a commit.
		/// </summary>
		event Action<IManagedEntityPresentationAdapter, string> UncommittedPropertyChanged;

		/// <summary>
		/// Event, which gets fired after when an entity was automatically commmitted.
		/// </summary>
		event Action<IManagedEntityPresentationAdapter, ValidationMessages> EntityAutoCommitted;

		/// <summary>
		/// Visits all adapters inside the hierarchy from the root downwards.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		void Visit(Action<IManagedEntityPresentationAdapter> visitor);

		/// <summary>
		/// Finds an adapter in the whole hierarchy down from the root, which matches the given ID and type.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		T Find<T>(long id) where T : IManagedEntityPresentationAdapter;
	}
}
