/*
 * Checks a module type's electrical, thermal and size data in stages. First, each required figure
 * that equals zero gets an error under one message key. Next, values out of order get errors under
 * a second key: MPP voltage above open-circuit voltage, MPP current above short-circuit current,
 * and open-circuit voltage above maximum voltage. Temperature coefficients outside fixed bounds
 * also get errors under that key. Looser plausibility warnings, using the same second key, are
 * added only when no error has been recorded.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System;
using RENMENO.EvbeZa.Contracts.Types;
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.Domain.Validation.Implementation
{
    public class ModuleTypeValidator : AbstractValidator<IModuleType>
    {
        protected override void ValidationRule(IModuleType toValidate)
        {
            string minMaxErrMsg = "FehlerTxt10";

            if (string.IsNullOrWhiteSpace(toValidate.Name))
            {
                AddError(x => x.Name, minMaxErrMsg);
            }
            // Zero counts as missing; negative values are not caught by these checks.
            if (toValidate.CellTechnologyID == 0)
            {
                AddError(x => x.CellTechnologyID, minMaxErrMsg);
            }
            if (toValidate.PModMPP == 0)
            {
                AddError(x => x.PModMPP, minMaxErrMsg);
            }
            if (toValidate.UModMPP == 0)
            {
                AddError(x => x.UModMPP, minMaxErrMsg);
            }
            if (toValidate.IModMPP == 0)
            {
                AddError(x => x.IModMPP, minMaxErrMsg);
            }
            if (toValidate.UMod0 == 0)
            { 
                AddError(x => x.UMod0, minMaxErrMsg); 
            }
            if (toValidate.IModSC == 0)
            {
                AddError(x => x.IModSC, minMaxErrMsg);
            }
            if (toValidate.UModMax == 0)
            {
                AddError(x => x.UModMax, minMaxErrMsg);
            }
            if (toValidate.ModuleLength == 0)
            {
                AddError(x => x.ModuleLength, minMaxErrMsg);
            }
            if (toValidate.ModuleWidth == 0)
            {
                AddError(x => x.ModuleWidth, minMaxErrMsg);
            }
            if (toValidate.TempModU0 == 0)
            {
                AddError(x => x.TempModU0, minMaxErrMsg);
            }

            string reasonableValueErrMsg = "FehlerTxt17";

            // Each order check marks both fields of the pair. Example: UModMPP 40 with UMod0 38
            // puts an error on both.
            if (toValidate.UModMPP > toValidate.UMod0)
            {
                AddError(x => x.UModMPP, reasonableValueErrMsg);
                AddError(x => x.UMod0, reasonableValueErrMsg);
            }
            if (toValidate.IModMPP > toValidate.IModSC)
            {
                AddError(x => x.IModMPP, reasonableValueErrMsg);
                AddError(x => x.IModSC, reasonableValueErrMsg);
            }
            if (toValidate.UMod0 > toValidate.UModMax)
            {
                AddError(x => x.UMod0, reasonableValueErrMsg);
                AddError(x => x.UModMax, reasonableValueErrMsg);
            }
            // Voltage coefficients error below -0.7 and current coefficients above 0.2. A null
            // nullable operand makes the comparison false, so it raises nothing.
            if (toValidate.TempModUMPPrel < -0.7 && toValidate.TempModUMPPrel != null)
            {
                AddError(x => x.TempModUMPPrel, reasonableValueErrMsg);
            }
            if (toValidate.TempModU0rel < -0.7)
            {
                AddError(x => x.TempModU0rel, reasonableValueErrMsg);
            }
            if (toValidate.TempModIMPPrel > 0.2 && toValidate.TempModIMPPrel != null)
            {
                AddError(x => x.TempModIMPPrel, reasonableValueErrMsg);
            }
            if (toValidate.TempModISCrel > 0.2 && toValidate.TempModISCrel != null)
            {
                AddError(x => x.TempModISCrel, reasonableValueErrMsg);
            }

            // The warning checks run only when no error has been recorded.
            if (!HasErrors)
            {
                // Warns when the rated power differs from voltage times current by more than 5
                // percent of the rated power. Example: PModMPP 300, UModMPP 31 and IModMPP 9 give
                // 279; the gap of 21 exceeds 15, so all three fields are warned.
                if (Math.Abs(toValidate.PModMPP - (toValidate.UModMPP * toValidate.IModMPP)) > (5 * toValidate.PModMPP / 100))
                {
                    AddWarning(x => x.PModMPP, reasonableValueErrMsg);
                    AddWarning(x => x.UModMPP, reasonableValueErrMsg);
                    AddWarning(x => x.IModMPP, reasonableValueErrMsg);
                }
                if (toValidate.UModMPP > toValidate.UMod0)
                {
                    AddWarning(x => x.UMod0, reasonableValueErrMsg);
                    AddWarning(x => x.UModMPP, reasonableValueErrMsg);
                }
                if (toValidate.IModSC < toValidate.IModMPP)
                {
                    AddWarning(x => x.IModSC, reasonableValueErrMsg);
                    AddWarning(x => x.IModMPP, reasonableValueErrMsg);
                }
                // Accepts TempModU0rel only within -0.5 to -0.2. Example: -0.3 passes and -0.1
                // warns; the warning is placed on TempModU0.
                if (toValidate.TempModU0rel > -0.2 || toValidate.TempModU0rel < -0.5)
                {
                    AddWarning(x => x.TempModU0, reasonableValueErrMsg);
                }
                // Warns when the ratio of the open-circuit coefficient to the MPP coefficient
                // falls below 0.95. Example: -0.30 / -0.40 = 0.75 warns.
                if ((toValidate.TempModUMPP != 0 || toValidate.TempModUMPP == null) && toValidate.TempModU0 / toValidate.TempModUMPP < 0.95)
                {
                    AddWarning(x => x.TempModU0rel, reasonableValueErrMsg);
                    AddWarning(x => x.TempModUMPPrel, reasonableValueErrMsg);
                }
                // The error bound above is 0.2, so a value between 0.12 and 0.2 only warns, and a
                // negative value warns.
                if (toValidate.TempModISCrel < 0 || toValidate.TempModISCrel > 0.12)
                {
                    AddWarning(x => x.TempModISCrel, reasonableValueErrMsg);
                }
            }
        }
    }
}
