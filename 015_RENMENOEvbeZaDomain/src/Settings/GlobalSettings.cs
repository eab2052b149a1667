/*
 * Holds application-wide settings as one managed entity: version stamps, pending updates, an
 * inverter effectiveness range, generator matrix options, an engine target, proxy connection data,
 * design proposition limits and a migration flag. Unlike MPPTracker, these are auto-properties
 * that raise no change notification when set, and nothing here checks their values.
 */
using System;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.Settings
{
    public class GlobalSettings : AbstractManagedEntity
    {
        /// <summary>
        /// Version and the other reference-typed settings are null until assigned, numeric settings
        /// default to zero and flags default to false.
        /// </summary>
        public Version DatabaseVersion { get; set; }
        public Version DocumentVersion { get; set; }
        public Version ConsumptionDataVersion { get; set; }
        public Version WeatherDataVersion { get; set; }
        public NotifyingArrayList<UpdateFileInformation> PendingUpdates { get; set; }
        /// <summary>
        /// Stays null until a value is assigned.
        /// </summary>
        public Nullable<DateTime> LastUpdate { get; set; }
        public String UpdateMessageFile { get; set; }

        #region InverterEffectivenessRange

        /// <summary>
        /// Both default to 0 until set, and the class does not relate one to the other.
        /// </summary>
        public Double InverterEffectivenessMin { get; set; }
        public Double InverterEffectivenessMax { get; set; }

        #endregion

        #region Generator matrix settings

        public Int32 GenMatNumberOfColumnsInGeneratorMatrix { get; set; }
        public Double GenMatEtaFactorForPreFiltering { get; set; }
        public Boolean GenMatUseQypValuesForChecklistCalculation { get; set; }
        public Boolean GenMatUseQypValuesForModuleRangeCalculation { get; set; }
        public Boolean GenMatUseQypValuesForPreselection { get; set; }
        public Boolean GenMatUseQypValuesInColumnHeaders { get; set; }
        public Boolean GenMatIncludeNomPowerRatioCheck { get; set; }
        public Int32 GenMatQypIntervals { get; set; }
        public Int32 GenMatMaxColumnSearchToRightCount { get; set; }

        #endregion

        #region Engine settings

        public Double NomPowerTargetEnergyUsage { get; set; }

        #endregion

        #region Connection settings

        public Boolean IsProxyServerActive { get; set; }
        public String ProxyServerAddress { get; set; }
        public Int32 ProxyServerPort { get; set; }
        public Boolean IsProxyServerAuthenticationActive { get; set; }
        public String ProxyServerUsername { get; set; }
        public String ProxyServerPassword { get; set; }

        #endregion

        #region DesignProposition

        /// <summary>
        /// Each pair gives a maximum proposal count and a maximum thread count for one of three
        /// modes: Fast, Standard and Best.
        /// </summary>
        public Int32 MaximumNumberOfProposalsFast { get; set; }
        public Int32 MaximumNumberOfCalculationThreadsFast { get; set; }
        public Int32 MaximumNumberOfProposalsStandard { get; set; }
        public Int32 MaximumNumberOfCalculationThreadsStandard { get; set; }
        public Int32 MaximumNumberOfProposalsBest { get; set; }
        public Int32 MaximumNumberOfCalculationThreadsBest { get; set; }

        #endregion

        public Boolean IsDataMigrationDone { get; set; }
    }
}
