using System;
using System.IO;
using System.Linq;
using EvbeZa.Data.Import;
using EvbeZa.Data.MSAccess;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.DataAccess.Implementation;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business
{
    public partial class BusinessFacade
    {
        /// <summary>
        /// An installed database (new installation or update) replaces the one in use, together
        /// with the weather and consumption files shipped next to it; the user's data of the
        /// replaced database and of former versions is then taken over.
        /// </summary>
        public BusinessFacade(IGlobalEventDispatcher dispatcher)
        {
            if (File.Exists(Tools.GetInstalledDatabasePath()))
            {
                ApplyInstalledDatabase();
                CopyInstalledFiles("WeatherData", Tools.GetWeatherDataPath());
                CopyInstalledFiles("ConsumptionData", Tools.GetConsumptionDataPath());
            }

            ManagedEntityRepository = new ManagedEntityRepository();
            ManagedEntityFactory = new ManagedEntityFactory { EntityRepository = ManagedEntityRepository, FnGetUserSettings = InitializeUserSettings };
            RepositoryFactory = new Repositories.Implementation.RepositoryFactory(ManagedEntityFactory, new MSAccessFactory(Tools.GetDatabasePath()));
            fileImporter = new FileImporter(ManagedEntityFactory);

            GlobalSetting = GetRepository<IGlobalSettingsRepository>().LoadGlobalSettings();
            UserSetting = GetRepository<IUserSettingsRepository>().LoadUserSettings();

            if (File.Exists(Tools.GetMigrationDatabasePath()))
            {
                MigrateCurrentUserData();
            }

            if (!GlobalSetting.IsDataMigrationDone)
            {
                MigratePastUserData();
            }

            InitializeProjectAccess(dispatcher);
        }

        /// <summary>
        /// Files already in the program data are kept.
        /// </summary>
        private void CopyInstalledFiles(string folder, string targetPath)
        {
            var sourcePath = Path.Combine(Path.GetDirectoryName(Tools.GetInstalledDatabasePath()), folder);

            if (Directory.Exists(sourcePath))
            {
                foreach (var file in Directory.GetFiles(sourcePath).Where(x => !File.Exists(Path.Combine(targetPath, Path.GetFileName(x)))))
                {
                    File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)));
                }
            }
        }

        /// <summary>
        /// Projects of the old format (.sdpr) are read by the import access; their module types
        /// are then linked to the local ones.
        /// </summary>
        private Project GetProject(string path)
        {
            if (string.Equals(Path.GetExtension(path), ".sdpr", StringComparison.OrdinalIgnoreCase))
            {
                var project = new ProjectImportDataAccess { FnAttach = ManagedEntityFactory.Attach }.LoadProject(path);
                project.Subprojects.SelectMany(x => x.Generators).Where(x => x.PvModule != null).Iter(AdjustImportedGenerator);
                return project;
            }

            return RepositoryFactory.Get<IProjectRepository>().LoadProject(path);
        }
    }
}
