/*
 * Runs the update path end to end against a local PortalServer stub. Packages are zipped into a
 * version folder under the portal directory; UpdateDownloader compares them with the installed
 * versions and downloads them; UpdateInstaller installs what is stored as pending on the global
 * setting. The constructor points Tools.RootPath at a fresh temp folder, installs there, opens a
 * BusinessFacade and starts the portal on a free loopback port, and Dispose undoes this in
 * reverse. Tests cover a database update keeping user modules, an extra zip entry, no newer
 * version and a corrupt database.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EvbeZa.Data.MSAccess;
using EvbeZa.Stubs.UpdatePortal;
using Ionic.Zip;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Business.Repositories.Implementation;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Update;
using Xunit;

namespace EvbeZa.Tests
{
    public class UpdateTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "evbeza-update-" + Guid.NewGuid().ToString("N"));
        private readonly BusinessFacade facade;
        private readonly PortalServer portal;

        public UpdateTests()
        {
            Tools.RootPath = root;
            BusinessTests.Install();
            facade = new BusinessFacade(NullGlobalEventDispatcher.Instance) { TranslationManager = TranslationManager.Instance };
            // Binds to port 0 so the OS picks a free port, reads that port, and releases it so the
            // portal can use it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            portal = new PortalServer(port, Directory.CreateDirectory(Path.Combine(root, "portal")).FullName).Start();
            // Points the update web-service setting at the stub, so the downloader asks it instead
            // of the configured portal.
            RENMENO.EvbeZa.Update.Properties.Settings.Default["SDesign_Update_Portal_UpdateWebServiceWCF"] = portal.Url;
        }

        public void Dispose()
        {
            portal.Dispose();
            facade.Dispose();
            Tools.RootPath = null;
            // A failed delete of the temp folder does not fail the test.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        /// <summary>
        /// The version is read fresh from the global setting each time, so it reflects an installed
        /// update.
        /// </summary>
        private Version DatabaseVersion { get { return facade.GlobalSetting.DatabaseVersion; } }

        private UpdateDownloader Check()
        {
            var s = facade.GlobalSetting;
            // VersionInfo carries the program version and the four stored data versions.
            // GetPackages asks the portal for packages newer than these.
            var downloader = new UpdateDownloader(new VersionInfo(Tools.GetProgramVersion(), s.DatabaseVersion, s.DocumentVersion, s.ConsumptionDataVersion, s.WeatherDataVersion));
            downloader.GetPackages();
            return downloader;
        }

        private void Install(UpdateDownloader downloader)
        {
            // The downloaded files are stored as pending before the installer is created and run.
            facade.GlobalSetting.PendingUpdates = new NotifyingArrayList<UpdateFileInformation>(downloader.DownloadAll());
            new UpdateInstaller(facade).InstallAll();
        }

        /// <summary>Adds a copy of the first module type of the database file under a new id.</summary>
        private Guid AddModule(string databasePath, int? id, string name)
        {
            // Opens the module repository on the given database file, so the copy can go either
            // into the package or into the installed database.
            var modules = new RepositoryFactory(facade.ManagedEntityFactory, new MSAccessFactory(databasePath)).Get<IModuleTypeRepository>();
            var module = modules.GetModuleTypes().First();
            // A new ModuleTypeID makes it a separate module alongside the one it was copied from.
            module.ModuleTypeID = Guid.NewGuid();
            module.ID = id;
            module.Name = name;
            module.LastUpdate = DateTime.Now;
            modules.UpdateModuleType(module);
            return module.ModuleTypeID;
        }

        /// <summary>Puts a database package (zip of a .sdod and a news file, after an optional other entry) on the portal.</summary>
        private void Publish(Version version, byte[] database, string firstEntry = null)
        {
            string folder = Directory.CreateDirectory(Path.Combine(root, "portal", "178", version.ToString())).FullName;
            using (var zip = new ZipFile())
            {
                if (firstEntry != null)
                    zip.AddEntry(firstEntry, "text");
                zip.AddEntry("update.sdod", database);
                zip.AddEntry("news.xml", "<News><Message>Update</Message></News>");
                zip.Save(Path.Combine(folder, "database.zip"));
            }
        }

        [Fact]
        public void NewerDatabasePackageIsDownloadedAndInstalledKeepingUserData()
        {
            string package = Path.Combine(root, "package.sdod");
            File.Copy(Tools.GetDatabasePath(), package);
            // The package copy gets a module with id 900001, and the installed database gets a
            // module without an id. Only the first one comes from the update.
            Guid added = AddModule(package, 900001, "Update module");
            Guid own = AddModule(Tools.GetDatabasePath(), null, "Own module");
            // One minor version above the installed database, so the package counts as newer.
            var newer = new Version(DatabaseVersion.Major, DatabaseVersion.Minor + 1);
            Publish(newer, File.ReadAllBytes(package));

            UpdateDownloader downloader = Check();
            Assert.Equal(UpdateType.DatabaseUpdate, downloader.PackageTypes);
            Install(downloader);

            Assert.Equal(newer, DatabaseVersion);
            var modules = facade.GetRepository<IModuleTypeRepository>();
            Assert.Equal("Update module", modules.GetModuleType(added).Name);
            // The module added only to the installed database survives the update and is flagged
            // user-defined.
            Assert.True(modules.GetModuleType(own).IsUserDefined);
            Assert.True(File.Exists(Path.Combine(Tools.GetNewsPath(), "news.xml")));
            // The stub logs the client's notification, and UpdDwldOk must appear in it.
            Assert.Contains("UpdDwldOk", File.ReadAllText(portal.NotifyLog));
        }

        [Fact]
        public void PackageWithAnUnsupportedEntryInstallsTheOthersAndIsDeleted()
        {
            var newer = new Version(DatabaseVersion.Major, DatabaseVersion.Minor + 1);
            Publish(newer, File.ReadAllBytes(Tools.GetDatabasePath()), "readme.txt");

            Install(Check());

            Assert.Equal(newer, DatabaseVersion);
            Assert.True(File.Exists(Path.Combine(Tools.GetNewsPath(), "news.xml")));
            // No zip is left anywhere under the update folder.
            Assert.Empty(Directory.GetFiles(Tools.GetUpdatePath(), "*.zip", SearchOption.AllDirectories));
        }

        [Fact]
        public void NothingNewerReportsNoUpdate()
        {
            // The published version is the same as the installed one, so nothing is offered.
            Publish(DatabaseVersion, File.ReadAllBytes(Tools.GetDatabasePath()));

            UpdateDownloader downloader = Check();

            Assert.False(downloader.HasPackages);
            Assert.Empty(downloader.DownloadAll());
        }

        [Fact]
        public void CorruptPackageFailsAndLeavesDatabase()
        {
            Version before = DatabaseVersion;
            // Four bytes are not a database, so installation throws.
            Publish(new Version(before.Major, before.Minor + 1), new byte[] { 1, 2, 3, 4 });
            UpdateDownloader downloader = Check();
            // A snapshot is taken before installing and compared byte for byte afterwards.
            byte[] database = File.ReadAllBytes(Tools.GetDatabasePath());

            Assert.ThrowsAny<Exception>(() => Install(downloader));

            Assert.Equal(database, File.ReadAllBytes(Tools.GetDatabasePath()));
            Assert.Equal(before, DatabaseVersion);
        }
    }
}
