using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// The program's folders and files, laid out as on Windows under the special folders, and its
    /// versions. Folders are created when asked for.
    /// </summary>
    public static class Tools
    {
        private const string ProductFolder = "EvbeZa";
        private const string DatabaseFileName = "EvbeZa.db";

        /// <summary>
        /// When set, every folder of the program (program files, program data, user data,
        /// documents and temporary files) lies below this folder instead of the system's folders.
        /// </summary>
        public static string RootPath { get; set; }

        public static Version GetProgramVersion()
        {
            return typeof(Tools).Assembly.GetName().Version;
        }

        /// <summary>
        /// The program version reduced to major and minor number; user settings are kept per
        /// minor version.
        /// </summary>
        public static Version GetMinorVersion()
        {
            var version = GetProgramVersion();
            return new Version(version.Major, version.Minor);
        }

        /// <summary>
        /// The minor versions of the current major version before the current one, oldest first.
        /// </summary>
        public static IEnumerable<Version> GetFormerVersions()
        {
            var current = GetMinorVersion();
            for (int minor = 0; minor < current.Minor; minor++)
            {
                yield return new Version(current.Major, minor);
            }
        }

        public static string GetApplicationPath()
        {
            return RootPath == null ? AppDomain.CurrentDomain.BaseDirectory : Folder(Path.Combine(RootPath, "Program"));
        }

        /// <summary>
        /// The data shared by all users of the current version: database, weather and consumption
        /// data, news and updates.
        /// </summary>
        public static string GetProgramDataPath()
        {
            return Folder(Path.Combine(GetProgramDataRoot(), GetMinorVersion().ToString()));
        }

        public static string GetUserDataPath()
        {
            return Folder(Path.Combine(Special(Environment.SpecialFolder.ApplicationData), ProductFolder));
        }

        public static string GetDatabasePath()
        {
            return Path.Combine(GetProgramDataPath(), DatabaseFileName);
        }

        /// <summary>
        /// The database shipped with the program; it is moved into place at the next start.
        /// </summary>
        public static string GetInstalledDatabasePath()
        {
            return Path.Combine(GetApplicationPath(), "data", DatabaseFileName);
        }

        /// <summary>
        /// Where the database in use is kept while the installed one takes its place.
        /// </summary>
        public static string GetMigrationDatabasePath()
        {
            return Path.Combine(GetProgramDataPath(), "Migration." + DatabaseFileName);
        }

        /// <summary>
        /// The databases that former versions left in their own data folders.
        /// </summary>
        public static IEnumerable<string> GetFormerDatabasePaths()
        {
            return GetFormerVersions().Select(x => Path.Combine(GetProgramDataRoot(), x.ToString(), DatabaseFileName)).Where(File.Exists).ToList();
        }

        /// <summary>
        /// The data folder of the program's 1.5x predecessor (files daten_xs98 and daten_xs99).
        /// </summary>
        public static string GetAncestorDataPath()
        {
            return Path.Combine(Special(Environment.SpecialFolder.ProgramFilesX86), ProductFolder + " 1.5");
        }

        public static string GetDocumentationPath()
        {
            return Folder(Path.Combine(GetApplicationPath(), "Documentation"));
        }

        public static string GetNewsPath()
        {
            return Folder(Path.Combine(GetProgramDataPath(), "News"));
        }

        public static string GetUpdatePath()
        {
            return Folder(Path.Combine(GetProgramDataPath(), "Updates"));
        }

        public static string GetConsumptionDataPath()
        {
            return Folder(Path.Combine(GetProgramDataPath(), "ConsumptionData"));
        }

        public static string GetWeatherDataPath()
        {
            return Folder(Path.Combine(GetProgramDataPath(), "WeatherData"));
        }

        public static string GetTemporaryPath()
        {
            return Folder(RootPath == null ? Path.Combine(Path.GetTempPath(), ProductFolder) : Path.Combine(RootPath, "Temp"));
        }

        /// <summary>
        /// The file name with every character that a file name may not hold replaced by '_'.
        /// </summary>
        public static string GetValidPath(string fileName)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' });
            return invalid.Aggregate(fileName, (name, c) => name.Replace(c, '_'));
        }

        private static string GetProgramDataRoot()
        {
            return Path.Combine(Special(Environment.SpecialFolder.CommonApplicationData), ProductFolder);
        }

        private static string Special(Environment.SpecialFolder folder)
        {
            return RootPath == null ? Environment.GetFolderPath(folder) : Path.Combine(RootPath, folder.ToString());
        }

        private static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
