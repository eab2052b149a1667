/*
 * Provides one routed command, created once in the static constructor, that asks for an inverter
 * information dialog; a CommandBinding elsewhere supplies the handler.
 */
using System.Windows.Input;

namespace BraveVex.Commands
{
    public class SubinstallationCommands
    {
        public static RoutedUICommand ShowInverterInfoDialog { get; set; }

        static SubinstallationCommands()
        {
            ShowInverterInfoDialog = new RoutedUICommand("Informationen anzeigen", "SubinstallationCommands.ShowInverterInfoDialog", typeof(SubinstallationCommands));
        }
    }
}
