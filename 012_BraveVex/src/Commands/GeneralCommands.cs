/*
 * Holds the application-wide routed commands for menu actions such as PDF creation, online update,
 * module management, user data import and export, settings and exit. A routed command has no
 * behaviour of its own. Whichever element declares a CommandBinding for it along the routing path
 * supplies the handler and the enabled state.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    public static class GeneralCommands
    {
        public static ICommand ShowPdfDialog { get; set; }
        public static ICommand ShowUpdateDialog { get; set; }
        public static ICommand ShowModuleManager { get; set; }
        public static ICommand Import15xData { get; set; }
        public static ICommand ImportUserData { get; set; }
        public static ICommand ExportUserData { get; set; }
        public static ICommand ShowSettings { get; set; }
        public static ICommand ShutDown { get; set; }
        public static ICommand ShowImportConsumptionDataDialog { get; set; }

        /// <summary>
        /// Runs once, before the first access to any member, so every command exists before XAML or
        /// code reads it.
        /// </summary>
        static GeneralCommands()
        {
            // Each RoutedUICommand gets its German display text, a command name and
            // GeneralCommands as its owner type.
            ShowPdfDialog = new RoutedUICommand("PDF erzeugen", "ProjectCommands.ShowPdfDialog", typeof(GeneralCommands));
            ShowUpdateDialog = new RoutedUICommand("Online Aktualisierung", "ProjectCommands.ShowUpdateDialog", typeof(GeneralCommands));
            ShowModuleManager = new RoutedUICommand("Modulverwaltung", "ProjectCommands.ShowUpdateDialog", typeof(GeneralCommands));
            Import15xData = new RoutedUICommand("Benutzerdaten importieren (v1.5x)", "ProjectCommands.Import15xData", typeof(GeneralCommands));
            ImportUserData = new RoutedUICommand("Benutzerdaten importieren", "ProjectCommands.ImportUserData", typeof(GeneralCommands));
            ExportUserData = new RoutedUICommand("Benutzerdaten exportieren", "ProjectCommands.ExportUserData", typeof(GeneralCommands));
            ShowSettings = new RoutedUICommand("Einstellungen", "ProjectCommands.ShowSettings", typeof(GeneralCommands));
            ShutDown = new RoutedUICommand("Beenden", "ProjectCommands.ShutDown", typeof(GeneralCommands));
            ShowImportConsumptionDataDialog = new RoutedUICommand("Verbrauchsdaten importieren", "GeneralCommands.ShowImportConsumptionDataDialog", typeof(GeneralCommands));
        }
    }
}
