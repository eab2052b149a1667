/*
 * Event data for the configurations matrix's item-clicked routed event, carrying the clicked
 * workbench item and the requested action. The constructor always binds it to
 * ConfigurationItemClickedEvent, so callers only supply the source, action and item.
 */
using System.Windows;
using BraveVex.Workbench;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
   public class ConfigurationItemClickedEventArgs : RoutedEventArgs
    {
        public IWorkbenchModel Item { get; private set; }
        public ConfigurationItemClickedAction Action { get; private set; }

        public ConfigurationItemClickedEventArgs(object source, ConfigurationItemClickedAction action, IWorkbenchModel item)
                                              : base(ConfigurationsMatrixControl.ConfigurationItemClickedEvent, source)
        {
            Item = item;
            Action = action;
        }
    }
}
