/*
 * Validates the proxy settings of the global settings adapter, adding errors keyed by message
 * identifiers only when the proxy is switched on.
 */
#region Using Directives

using System;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

#endregion

namespace RENMENO.EvbeZa.PresentationAdapter.Validation.Implementations
{
    public class GlobalSettingsValidator : AbstractValidator<GlobalSettingsPresentationAdapter>
    {
        #region Methods

        protected override void ValidationRule(GlobalSettingsPresentationAdapter toValidate)
        {
            if (toValidate.IsProxyServerActive)
            {
                if (String.IsNullOrWhiteSpace(toValidate.ProxyServerAddress) || Uri.CheckHostName(toValidate.ProxyServerAddress) == UriHostNameType.Unknown)
                {
                    AddError(x => x.ProxyServerAddress, "txtSettingProxyPflichtAdresse");
                }

                // Port 0 counts as not set and is reported with the same message key as a missing
                // address.
                if (toValidate.ProxyServerPort == 0)
                {
                    AddError(x => x.ProxyServerPort, "txtSettingProxyPflichtAdresse");
                }
                // Username and password are required only when authentication is also switched on.
                if (toValidate.IsProxyServerAuthenticationActive)
                {
                    if (String.IsNullOrWhiteSpace(toValidate.ProxyServerUsername))
                    {
                        AddError(x => x.ProxyServerUsername, "txtSettingProxyPflichtName");                        
                    }

                    if (String.IsNullOrWhiteSpace(toValidate.ProxyServerPassword))
                    {
                        AddError(x => x.ProxyServerUsername, "txtSettingProxyPflichtPW");
                    }
                }
            }
        }

        #endregion
    }
}
