/*
 * Holds five command instances shared by the whole process. They are created once in the static
 * constructor, and their private setters stop any other code from replacing them.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    public static class GeneratorCommands
    {
        public static ICommand ShowModuleSearchDialog{ get; private set; }
        public static ICommand ShowModuleInfoDialog { get; private set; }
        public static ICommand ShowConfigurationDialog { get; private set; }
        public static ICommand OptimizeAzimuthCommand { get; private set; }
        public static ICommand OptimizeInclinationCommand { get; private set; }

        /// <summary>
        /// Runs once, before any property is first read. Routed commands match their bindings by
        /// instance, so every handler and input binding must use these same objects.
        /// </summary>
        static GeneratorCommands()
        {
            ShowModuleSearchDialog = new RoutedCommand();
            ShowModuleInfoDialog = new RoutedCommand();
            ShowConfigurationDialog = new RoutedCommand();

            // These two are RoutedUICommand instances, yet no Text is assigned here.
            OptimizeAzimuthCommand = new RoutedUICommand();
            OptimizeInclinationCommand = new RoutedUICommand();
        }
    }
}
