/*
 * Builds FileDialog filter strings from FileFilter descriptions and extensions, with translated
 * descriptions. An "all files" entry can optionally be put first.
 */
using System.Linq;
using Microsoft.Win32;
using EvbeZa.Common.Files;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex
{
    public static class FileDialogExtensions
    {
        public static void SetFilter(this FileDialog dialog, FileFilter filter, bool addAllFilesExtension = false)
        {
            dialog.Filter = (addAllFilesExtension ? GetAllFilesExtension() : string.Empty) + GetFilterString(filter);
        }

        public static void SetFilter(this FileDialog dialog, FileFilter[] filters, bool addAllFilesExtension = false)
        {
            var filterStrings = filters.Select(x => GetFilterString(x));
            // Each filter becomes one description|pattern pair, and the pairs are joined with
            // pipes.
            dialog.Filter = (addAllFilesExtension ? GetAllFilesExtension() : string.Empty) + string.Join("|", filterStrings);
        }

        private static string GetFilterString(FileFilter filter)
        {
            var description = TranslationManager.Instance.TranslateString(filter.Description);
            var extensions = string.Join(";", filter.Extensions.Select(x => "*" + x));
            // Description "Data" with extensions .csv and .txt gives "Data
            // (*.csv;*.txt)|*.csv;*.txt".
            return string.Format("{0} ({1})|{1}", description, extensions);
        }

        private static string GetAllFilesExtension()
        {
            // The trailing pipe lets the following filter strings be appended directly after this
            // entry.
            return string.Format("{0} (*.*)|*.*|",  TranslationManager.Instance.TranslateString("strOrtImportAlle"));
        }
    }
}
