/*
 * Defines four routed UI commands for dialog buttons. Each is created once in the static
 * constructor and exposed through a static property with a private setter, so XAML and code-behind
 * bind to the same shared instances.
 */
namespace BraveVex.Commands
{
    using System.Windows.Input;
    using System.Windows;

    public static class DialogCommands
    {                
        public static RoutedUICommand Confirm
        {
            get;
            private set;
        }

        public static RoutedUICommand Cancel
        {
            get;
            private set;
        }

        public static RoutedUICommand Close
        {
            get;
            private set;
        }

        public static RoutedUICommand Select
        {
            get;
            private set;
        }

        /// <summary>
        /// The first argument is the German button text, the second the command name, and the owner
        /// type ties each command to this class.
        /// </summary>
        static DialogCommands()
        {            
            Confirm = new RoutedUICommand("Ok", "DialogCommands.Confirm", typeof(DialogCommands));
            Cancel = new RoutedUICommand("Abbrechen", "DialogCommands.Cancel", typeof(DialogCommands));
            Close = new RoutedUICommand("Schließen", "DialogCommands.Close", typeof(DialogCommands));
            Select = new RoutedUICommand("...", "DialogCommands.Select", typeof(DialogCommands));
        }
    }
}
