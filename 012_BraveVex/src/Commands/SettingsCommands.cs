/*
 * Holds the settings commands as static RoutedCommands, all owned by SettingsCommands. A
 * RoutedCommand has no logic of its own: running it only routes the call to whichever
 * CommandBinding handles it.
 */
using System.Windows.Input;

namespace BraveVex.Commands {
    public static class SettingsCommands {
        public static ICommand SelectLetterHeadLogo { get; set; }
        public static ICommand AddLocation { get; set; }
        public static ICommand EditLocation { get; set; }
        public static ICommand DeleteLocation { get; set; }
        public static ICommand SelectProjectPath { get; set; }
        public static ICommand SelectPdfPath { get; set; }
        public static ICommand ResetMessages { get; set; }

        /// <summary>
        /// Runs once before the class is first used, so each property is set when read unless a
        /// caller replaces it through the public setter.
        /// </summary>
        static SettingsCommands() {
            SelectLetterHeadLogo = new RoutedCommand("SettingsCommands.SelectLetterHeadLogo", typeof(SettingsCommands));
            AddLocation = new RoutedCommand("SettingsCommands.AddLocation", typeof(SettingsCommands));
            EditLocation = new RoutedCommand("SettingsCommands.EditLocation", typeof(SettingsCommands));
            DeleteLocation = new RoutedCommand("SettingsCommands.SelectLetterHeadLogo", typeof(SettingsCommands));
            SelectProjectPath = new RoutedCommand("SettingsCommands.SelectProjectPath", typeof(SettingsCommands));
            SelectPdfPath = new RoutedCommand("SettingsCommands.SelectPdfPath", typeof(SettingsCommands));
            ResetMessages = new RoutedCommand("SettingsCommands.ResetMessages", typeof(SettingsCommands));
        }
    }
}
