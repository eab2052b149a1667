/*
 * Defines three routed commands, built once in the static constructor: AddLocation is a plain
 * RoutedCommand without display text, while the two dialog commands carry German UI text for menus
 * and buttons.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    public static class LocationCommands
    {
        public static RoutedCommand AddLocation { get; private set; }

        public static RoutedUICommand SelectTemplateDialog { get; private set; }
        public static RoutedUICommand DataImportDialog { get; private set; }

        /// <summary>
        /// A static constructor runs before first use of any property, so the private setters are
        /// only assigned here.
        /// </summary>
        static LocationCommands()
        {
            AddLocation = new RoutedCommand("AddLocation", typeof(LocationCommands));
            SelectTemplateDialog = new RoutedUICommand("Vorlage wählen", "SelectTemplate", typeof(DialogCommands));
            DataImportDialog = new RoutedUICommand("Daten importieren", "DataImport", typeof(DialogCommands));
        }
    }
}
