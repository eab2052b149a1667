/*
 * Holds one ValidationMessage for each proxy setting (address, username and port) so a settings
 * view can bind to each field's error. Every setter stores the new message and then raises a
 * property change through the inherited expression-based OnPropertyChanged. No equality check
 * comes first, so assigning the same message notifies again.
 */
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.Validation;

namespace BraveVex.ErrorModels
{
    public class GlobalSettingsErrorModel : AbstractErrorModel
    {
        ValidationMessage proxyServerAddress;
        public ValidationMessage ProxyServerAddress
        {
            get { return proxyServerAddress; }
            set
            {
                proxyServerAddress = value;
                OnPropertyChanged(() => ProxyServerAddress);
            }
        }

        ValidationMessage proxyServerUsername;
        public ValidationMessage ProxyServerUsername
        {
            get { return proxyServerUsername; }
            set
            {
                proxyServerUsername = value;
                OnPropertyChanged(() => ProxyServerUsername);
            }
        }

        ValidationMessage proxyServerPort;
        public ValidationMessage ProxyServerPort
        {
            get { return proxyServerPort; }
            set
            {
                proxyServerPort = value;
                OnPropertyChanged(() => ProxyServerPort);
            }
        }
    }
}
