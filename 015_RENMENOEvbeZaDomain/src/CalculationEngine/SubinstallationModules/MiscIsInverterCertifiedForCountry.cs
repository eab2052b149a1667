/*
 * Decides whether the subinstallation's inverter is certified for the project's country and stores
 * the flag in IsInverterCertifiedForCurrentCountry. The flag is recalculated when the inverter or
 * the project country changes, and it is nulled on invalidation. Both the inverter and the country
 * must be present before calculating.
 */
using System;

using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;


namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class MiscIsInverterCertifiedForCountry : AbstractSubinstallationModule
    {
        #region Private Members

        private Boolean result;

        #endregion

        #region Constructor

        public MiscIsInverterCertifiedForCountry(Subinstallation subinstallation,
                                                 ICalculationResourceProvider resources, 
                                                 IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.Inverter);
            Invalidate.WhenTargetObject(this.Project).ChangesItsProperty(x => x.Country);
        }

        #endregion

        #region Overridden Methods

        public override void CalculateResultSet()
        {
            // The country ID and the inverter's country code are compared as bit masks: any shared
            // bit means the inverter is certified. For example, WrLandID 4 with CountryCode 6
            // shares bit 4 and gives true, while CountryCode 3 shares no bit and gives false.
            result = (Project.Country.WrLandID & Subinstallation.Inverter.CountryCode) != 0;
        }

        #region IsSourceSetValid

        public override bool IsSourceSetValid()
        {
            // Both objects are dereferenced in CalculateResultSet, so neither may be null.
            return (Subinstallation.Inverter != null) && (Project.Country != null);
        }

        #endregion

        #endregion

        #region Abstract Method Implementation

        protected override bool RequiresCalculationInternal()
        {
            // Once the flag holds a value, no recalculation is requested until invalidation nulls
            // it.
            return (!Subinstallation.IsInverterCertifiedForCurrentCountry.HasValue);
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subinstallation, x => x.IsInverterCertifiedForCurrentCountry, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subinstallation, x => x.IsInverterCertifiedForCurrentCountry);
            ChangeEmitter.Flush();
        }

        #endregion
    }
}
