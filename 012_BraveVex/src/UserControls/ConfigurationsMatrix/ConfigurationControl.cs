/*
 * Declares a two-value click action enum and a matching event handler delegate.
 */
namespace BraveVex.UserControls.ConfigurationsMatrix
{
    public enum ConfigurationItemClickedAction { Select, Delete }
    public delegate void ConfigurationItemClickedEventHandler(object sender, ConfigurationItemClickedEventArgs e);
}
