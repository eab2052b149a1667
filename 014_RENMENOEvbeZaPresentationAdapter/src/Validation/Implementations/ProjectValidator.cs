/*
 * Checks a project before use. A blank name is an error, and a missing location or grid is a
 * warning. A set grid whose code is not supported by every inverter type used in the project is
 * also an error.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.Validation.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain.Validation;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

    public class ProjectValidator : AbstractValidator<ProjectPresentationAdapter>
    {
        protected override void ValidationRule(ProjectPresentationAdapter toValidate)
        {
            // The same message key serves the name error and both missing-value warnings.
            string descriptionKey = "FehlerTxt10";
            if (string.IsNullOrWhiteSpace(toValidate.Name))
            {
                this.AddError(x => x.Name, descriptionKey);
            }

            if (toValidate.Location == null)
            {
                this.AddWarning(x => x.Location, descriptionKey);
            }

            if (toValidate.PowerGrid == null)
            {
                this.AddWarning(x => x.PowerGrid, descriptionKey);
            }
            else
            {
                // Raises the error as soon as one inverter type's GridCode collection lacks the
                // project grid's code. For example, with inverters supporting {A, B} and {A}, a
                // project grid of A passes, but a grid of B fails on the second inverter.
                if (GetInverterTypes(toValidate).Any(x => !x.GridCode.Contains(toValidate.PowerGrid.GridCode)))
                {
                    this.AddError(x => x.PowerGrid, "FehlerTxt41");
                }
            }
        }

        /// <summary>
        /// Walks the project through Visit and collects the Inverter of every subinstallation,
        /// keeping each distinct inverter type once, in visiting order.
        /// </summary>
        private IList<InverterTypePresentationAdapter> GetInverterTypes(ProjectPresentationAdapter toValidate)
        {
            IList<InverterTypePresentationAdapter> inverterTypes = new List<InverterTypePresentationAdapter>();
            var cb = new Action<IManagedEntityPresentationAdapter>(
                x =>
                {
                    if (x is SubinstallationPresentationAdapter && !inverterTypes.Contains(((SubinstallationPresentationAdapter)x).Inverter))
                    {
                        inverterTypes.Add(((SubinstallationPresentationAdapter)x).Inverter);
                    }
                });
            toValidate.Visit(cb);
            
            return inverterTypes;
        }
    }
}
