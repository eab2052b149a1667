/*
 * Validates a load profile by recording an error under a message key against Name when the name is
 * null, empty or whitespace.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Contracts.Entities;

namespace RENMENO.EvbeZa.Domain.Validation.Implementation
{
    public class LoadProfileValidator : AbstractValidator<ILoadProfile>
    {
        protected override void ValidationRule(ILoadProfile toValidate)
        { 
            // string defined
            if (string.IsNullOrWhiteSpace(toValidate.Name))
            {
                AddError(x => x.Name, "txtLastProfilPflichtName");
            }
        }
    }
}
