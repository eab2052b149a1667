using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EvbeZa.Common.Files;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;


namespace EvbeZa.Data.Import
{
    /// <summary>
    /// Picks an IDataImport by requested data type and file extension, and lists file filters
    /// grouped by FileDescription for open dialogs.
    /// </summary>
    public class FileImporter
    {
        private List<IDataImport> _plugins;

        /// <summary>
        /// The constructor initialises the IDataImport plugins for file import.
        /// </summary>
        /// <param name="factory">A <c>IManagedEntityFactory</c>.</param>
        public FileImporter(IManagedEntityFactory factory)
        {
            _plugins = new List<IDataImport>();
            LoadAvailablePlugins();
        }

        /// <summary>
        /// Copies the given list, so later changes to the caller's list do not affect this
        /// importer.
        /// </summary>
        public FileImporter(IList<IDataImport> plugins)
        {
            _plugins = plugins.ToList();
        }

        /// <summary>
        /// Creates one instance of every non-abstract IDataImport in this assembly, so each must
        /// have a public parameterless constructor or CreateInstance throws here.
        /// </summary>
        private void LoadAvailablePlugins()
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var allTypes = executingAssembly.GetTypes();

            foreach (var aType in allTypes)
            {
                if (aType.IsImplementationOf<IDataImport>())
                {
                    if (!aType.IsAbstract)
                    {
                        _plugins.Add((IDataImport)Activator.CreateInstance(aType));
                    }
                }
            }
        }

        /// <summary>
        /// Gets all available FilterTypes for the specific data type.
        /// </summary>
        /// <param name="dataType">The type of the data. </param>
        /// <returns>A list of file filters for the OpenFileDialog. </returns>
        public FileFilter[] GetFileFilters(Type dataType)
        {
            // Distinct keeps one filter per description, so two plugins sharing a description
            // (e.g. both "strOrtImportCSV") still give one entry.
            IEnumerable<string> listOfFileDescriptions
                = _plugins.Where(x => x.DataType == dataType).Select(x => x.FileDescription).Distinct();

            var listOfFilters = new List<FileFilter>();

            foreach (var fileDescription in listOfFileDescriptions)
            {
                listOfFilters.Add(GetFileFilter(dataType, fileDescription));
            }

            return listOfFilters.ToArray();
        }

        private FileFilter GetFileFilter(Type dataType, string descriptionTag)
        {
            // Collects every extension registered under the description, so one filter can list
            // several extensions.
            var fileExtensionQuery = _plugins.Where(x => x.DataType == dataType).Where(x => x.FileDescription == descriptionTag).Select(x => x.FileExtension);
            var extensions = fileExtensionQuery.ToArray();

            return new FileFilter(descriptionTag, extensions);
        }

        /// <summary>
        /// Imports data from a file depending on the target type ans set data.
        /// </summary>
        /// <typeparam name="T">Targeted data type.</typeparam>
        /// <param name="path">The file path.</param>
        /// <param name="parameters">The necessary parameters for the import of the file.</param>
        /// <returns>The filled data item.</returns>
        public T Import<T>(string path, object parameters)
        {
            // Extensions are lowercased here, so plugins must register theirs in lowercase, with
            // the leading dot, to match.
            var extension = Path.GetExtension(path).ToLower();
            var plugin = GetPlugin(typeof(T), extension);
            return (T)plugin.Import(path, parameters);
        }

        private IDataImport GetPlugin(Type dataType, string extension)
        {
            string errorMessage;

            try
            {
                // Single throws when no plugin or more than one plugin matches the type and
                // extension; both cases become UnsupportedFileException.
                return _plugins.Where(x => x.DataType == dataType).Single(x => x.FileExtension == extension);
            }
            catch (Exception e)
            {
                errorMessage = "File extension " + extension + " is not supported!";
                throw new UnsupportedFileException(errorMessage, e);
            }
        }
    }
}
