/*
 * Holds the routed UI commands for load profiles: create, edit, delete, import consumption data
 * and open profile management. The static constructor builds all five instances before any of the
 * properties is first read, and views bind their buttons and menu items to them.
 */
namespace BraveVex.Commands
{
    using System.Windows;
    using System.Windows.Input;

    public static class LoadProfileCommands
    {
        /// <summary>
        /// These setters are public, so other code can swap in another instance; bindings made
        /// before the swap keep the earlier command object.
        /// </summary>
        public static RoutedUICommand New
        {
            get;
            set;
        }

        public static RoutedUICommand Edit
        {
            get;
            set;
        }

        public static RoutedUICommand Delete
        {
            get;
            set;
        }

        public static RoutedUICommand ImportConsumptionData
        {
            get;
            set;
        }

        public static RoutedUICommand Manage
        {
            get;
            set;
        }

        static LoadProfileCommands()
        {
            LoadProfileCommands.New = new RoutedUICommand("Neu", "LoadProfileCommands.New", typeof(LoadProfileCommands));
            LoadProfileCommands.Edit = new RoutedUICommand("Ändern", "LoadProfileCommands.Edit", typeof(LoadProfileCommands));
            LoadProfileCommands.Delete = new RoutedUICommand("Löschen", "LoadProfileCommands.Delete", typeof(LoadProfileCommands));
            LoadProfileCommands.ImportConsumptionData = new RoutedUICommand("Importieren", "LoadProfileCommands.ImportConsumptionData", typeof(LoadProfileCommands));
            LoadProfileCommands.Manage = new RoutedUICommand("Profile verwanten", "LoadProfileCommands.Manage", typeof(LoadProfileCommands));
        }
    }
}
