/*
 * Declares project-related routed commands as static properties, each created once in the static
 * constructor with a display text, a command name and this class as owner, so that menus, views
 * and command handlers all bind to and register the same shared instances.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    public static class ProjectCommands
    {
        /* Declaration */

        public static RoutedUICommand OpenRecentProject { get; set; }

        public static RoutedUICommand AddSubproject { get; set; }

        public static RoutedUICommand DeleteSubproject { get; set; }

        public static RoutedUICommand ShowResultValues { get; set; }

        public static RoutedUICommand ShowInvCategories { get; set; }

        /* Constructor */

        static ProjectCommands()
        {
            // The static constructor runs before the class is first used, so each property already
            // holds its command when a view or handler first reads it.
            OpenRecentProject = new RoutedUICommand("Öffnen", "ProjectCommands.OpenRecentProject", typeof(ProjectCommands));
            AddSubproject = new RoutedUICommand("Teilprojekt hizufügen", "ProjectCommands.AddSubproject", typeof(ProjectCommands));
            DeleteSubproject = new RoutedUICommand("Teilprojekt löschen", "ProjectCommands.DeleteSupproject", typeof(ProjectCommands));
            ShowResultValues = new RoutedUICommand("Ergebniswerte", "ProjectCommands.ShowResultValues", typeof(ProjectCommands));
            ShowInvCategories = new RoutedUICommand("Wechselrichterkategorien", "ProjectCommands.ShowInvCategories", typeof(ProjectCommands));
        }
    }
}
