using System.Collections.Generic;
using EvbeZa.Common.Files;
using EvbeZa.Data;
using EvbeZa.DataExchange.TransferOperations;
using RENMENO.EvbeZa.Business.ProjectValidation;
using RENMENO.EvbeZa.Domain.DesignProposition;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Internationalization;

namespace RENMENO.EvbeZa.Business
{
    /// <summary>
    /// Single entry point of the business layer for projects, settings, repositories and data
    /// transfer.
    /// </summary>
    public interface IBusinessFacade
    {
        ITranslationManager TranslationManager { get; set; }

        IProjectAccess ProjectAccess { get; }

        IManagedEntityFactory ManagedEntityFactory { get; }

        IManagedEntityRepository ManagedEntityRepository { get; }

        /// <summary>
        /// Returns the repository registered for T. T must be a reference type.
        /// </summary>
        T GetRepository<T>() where T : class;

        IGlobalEventDispatcher GlobalEventDispatcher { get; set; }

        /// <summary>
        /// Ancestor data source - like a database for .NET, but possibly in a very different
        /// kind of storage. For example, the .NET compact version of S!Design reads from xs99
        /// files instead of a database.
        /// </summary>
        IDataSource GlobalDataSource { get; }

        /// <summary>
        /// Checks the project file at the path and returns one message per finding.
        /// </summary>
        IList<ValidationMessage> ValidateProject( string path );

        void NewProject();

        void LoadProject(string path);

        void SaveProject(string path );
        
        GlobalSettings GlobalSetting { get; set; }
        
        UserSettings UserSetting { get; set; }

        /// <summary>
        /// Imports ancestor data from the two given files and reports the outcome.
        /// </summary>
        DataTransferResult ImportAncestorData(string xs99Path, string xs98Path);

        DataTransferResult ImportUserData(string sourcePath);

        DataTransferResult ExportUserData(string targetPath);

        /// <summary>
        /// Lists the file filters that ImportFile accepts for T.
        /// </summary>
        FileFilter[] GetImportFileFilters<T>();

        /// <summary>
        /// The parameters object is passed through untyped, so its expected type depends on T.
        /// </summary>
        T ImportFile<T>(string path, object parameters);

        /// <summary>
        /// Reloads the repositories - this is not a destructive operation
        /// but rather meant for refreshing the repository cache.
        /// </summary>
        void ReloadRepositories();

        /// <summary>
        /// Create proposition of an inverter arrangement for the subproject given. 
        /// </summary>
        /// <param name="subproject">given subproject</param>
        /// <returns>specification of inverter arreangement by proposition</returns>
        SubprojectProposition GetSubprojectProposition(Subproject subproject, double powerFactor );

    	/// <summary>
    	/// Returns whether a layout was produced for the subproject.
    	/// </summary>
    	bool PerformAutomaticLayout( Subproject subproject );
    }
}
