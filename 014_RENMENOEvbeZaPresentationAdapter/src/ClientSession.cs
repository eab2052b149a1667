/*
 * Holds per-session dialog state: the file and PDF dialog folders start at the folders in the user
 * settings, next to a free generator search text.
 */
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.PresentationAdapter
{
    public class ClientSession
    {
        private UserSettings settings;

        public string SelectedFileDialogPath { get; set; }

        public string SelectedPdfDialogPath { get; set; }

        public string GeneratorSearchText { get; set; }

        public ClientSession(UserSettings settings)
        {
            this.settings = settings;
            ResetDirectories();
        }

        /// <summary>
        /// Can be called again to put both dialog folders back to the settings' values, dropping
        /// any folder chosen since.
        /// </summary>
        public void ResetDirectories()
        {
            this.SelectedFileDialogPath = settings.FolderForProject;
            this.SelectedPdfDialogPath = settings.FolderForPDFFiles;
        }
    }
}
