/*
 * Checks a location for required fields and records an error message key against the property of
 * each rule that fails.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Validation;

namespace RENMENO.EvbeZa.PresentationAdapter.Validation.Implementations
{
    public class LocationValidator : AbstractValidator<ILocation>
    {
        protected override void ValidationRule(ILocation toValidate)
        {
            if (string.IsNullOrWhiteSpace(toValidate.LocationNameNational))
                AddError(x => x.Name, "txtOrtPflichtName");

            // Both name rules report under Name with the same key, so a location missing both
            // names calls AddError twice.
            if (string.IsNullOrWhiteSpace(toValidate.LocationNameInternational))
                AddError(x => x.Name, "txtOrtPflichtName");

            if (GuidTools.IsNullOrEmpty(toValidate.CountryID))
                AddError(x => x.CountryID, "txtOrtPflichtLand");

            // Weather data counts as set when either the GUID is non-empty or the numeric ID is
            // non-zero.
            if (GuidTools.IsNullOrEmpty(toValidate.WeatherDataGuid) && toValidate.WeatherDataID == 0)
                AddError(x => x.WeatherDataGuid, "txtOrtPflichtWetter2");

            if (toValidate.DefaultPowerGrid == RENMENO.EvbeZa.Contracts.Types.GridCode.None)
                AddError(x => x.DefaultPowerGrid, "txtOrtPflichtNetz");
        }
    }
}
