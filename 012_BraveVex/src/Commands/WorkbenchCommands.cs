/*
 * Holds the workbench's routed commands as process-wide singletons. The static constructor builds
 * each one once, and the private setters keep bindings and handlers on the same instances. Most UI
 * commands carry a fixed English Text, set as a literal and not translated.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    public static class WorkbenchCommands
    {
        public static ICommand ShowAllPowerGrids{ get; private set; }
        public static ICommand ShowPreferedPowerGrids{ get; private set; }
        /// <summary>
        /// These six are typed as RoutedUICommand, so callers can read Text and other UI members
        /// without casting.
        /// </summary>
        public static RoutedUICommand ShowSettings{ get; private set; }
        public static RoutedUICommand ShowInstallation{ get; private set; }
        public static RoutedUICommand ShowCableLosses{ get; private set; }
        public static RoutedUICommand ShowConsumption{ get; private set; }
        public static RoutedUICommand ShowResults{ get; private set; }
        public static RoutedUICommand ShowHelp{ get; private set; }
        public static ICommand SelectProjectResults{ get; private set; }
        public static ICommand UndockToolWindow{ get; private set; }
        public static ICommand DragToolWindow{ get; private set; }

        /// <summary>
        /// Runs once before first access. Two are plain RoutedCommand with no Text, and the rest
        /// are RoutedUICommand.
        /// </summary>
        static WorkbenchCommands()
        {
            ShowAllPowerGrids = new RoutedCommand();
            ShowPreferedPowerGrids = new RoutedCommand();

            ShowSettings = new RoutedUICommand() { Text = "Show Settings" };
            ShowInstallation = new RoutedUICommand() { Text = "Show Installation" };
            ShowCableLosses = new RoutedUICommand() { Text = "Show Cable Losses" };
            ShowConsumption = new RoutedUICommand() { Text = "Show Consumption" };
            ShowResults = new RoutedUICommand() { Text = "Show Results" };
            ShowHelp = new RoutedUICommand() { Text = "Show Help" };
            // Built as a RoutedUICommand but exposed as ICommand and given no Text, unlike its
            // neighbours.
            SelectProjectResults = new RoutedUICommand();

            UndockToolWindow = new RoutedUICommand() { Text = "Undock Tool Window" };
            DragToolWindow = new RoutedUICommand() { Text = "Drag Tool Window" };
        }
    }
}
