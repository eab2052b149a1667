/*
 * Holds the program-wide settings of a managed entity as bindable properties: data versions, the
 * pending-update list and last update time, inverter effectiveness bounds, generator matrix width,
 * proxy connection details, and proposal and thread limits for three calculation tiers. Each
 * setter stores its value and then raises a change notification through OnPropertyChanged from the
 * generic base adapter. The constructor registers the update-related properties with the base as
 * not requiring a post action, so writing them does not trigger that follow-up. All other
 * behaviour, such as identity, release and measured-value handling, comes from the base class.
 */
using System;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    ///<summary>
    /// Presentation adapter class for managed entity type <see cref="GlobalSettings">GlobalSettings</see>.
    ///</summary>
    public class GlobalSettingsPresentationAdapter : AbstractSingleEntityPresentationAdapter<GlobalSettingsPresentationAdapter>
    {
        /// <summary>
        /// Each version field starts as null and is changed only through its property setter, which
        /// also notifies listeners.
        /// </summary>
        private Version databaseVersion;
        private Version documentVersion;
        private Version consumptionDataVersion;
        private Version weatherDataVersion;
        /// <summary>
        /// Stays null until PendingUpdates is assigned; the adapter never creates a list itself.
        /// </summary>
        private NotifyingArrayList<UpdateFileInformation> pendingUpdates;
        /// <summary>
        /// Nullable, so null can stand for "no update time set", apart from any real DateTime.
        /// </summary>
        private DateTime? lastUpdate;
        /// <summary>
        /// Read with inverterEffectivenessMax as a pair; each setter stores its value without
        /// comparing it to the other.
        /// </summary>
        private double inverterEffectivenessMin;
        private double inverterEffectivenessMax;
        private int numberOfColumnsInGeneratorMatrix;
        private string updateMessageFile;
        private bool isProxyServerActive;
        private string proxyServerAddress;
        private int proxyServerPort;
        private bool isProxyServerAuthenticationActive;
        private string proxyServerUsername;
        private string proxyServerPassword;
        /// <summary>
        /// Fast, Standard and Best each keep their own pair of limits: a maximum number of
        /// proposals and a maximum number of calculation threads.
        /// </summary>
        private int maximumNumberOfProposalsFast;
        private int maximumNumberOfCalculationThreadsFast;
        private int maximumNumberOfProposalsStandard;
        private int maximumNumberOfCalculationThreadsStandard;
        private int maximumNumberOfProposalsBest;
        private int maximumNumberOfCalculationThreadsBest;

        /// <summary>
        /// All three arguments go straight to the base constructor; the registrations below run
        /// after the base has been set up.
        /// </summary>
        public GlobalSettingsPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory) :
                base( managedId, releaseCallback, factory)
        {
            //hack the non native properties in here to prevent the update from updating after each update operation
            AddNoPostActionRequiringProperty( x => x.AutoUpdate );
            // Properties not listed in this constructor, such as the proxy, inverter and
            // calculation settings, are not registered here, so changing them does not get this
            // exemption.
            AddNoPostActionRequiringProperty( x => x.DatabaseVersion );
            AddNoPostActionRequiringProperty( x => x.DocumentVersion );
            AddNoPostActionRequiringProperty( x => x.ConsumptionDataVersion );
            AddNoPostActionRequiringProperty( x => x.WeatherDataVersion );
            AddNoPostActionRequiringProperty( x => x.LastUpdate );
            // Properties are named by lambda expressions rather than strings, so renaming a
            // property is caught by the compiler.
            AddNoPostActionRequiringProperty( x => x.PendingUpdates );
            //hack end
        }

        /// <summary>
        /// Overrides the base hook with no extra setup; unlike SubgeneratorPresentationAdapter,
        /// this adapter registers no measured-value containers.
        /// </summary>
        protected override void AdditionalInitialization()
        {

        }

        #region properties

        public Version DatabaseVersion
        {
            get { return databaseVersion; }
            // The field is assigned before OnPropertyChanged, so a handler that reads
            // DatabaseVersion sees the new value. There is no equality check, so assigning the
            // same value still raises a notification.
            set { databaseVersion = value; OnPropertyChanged(()=>DatabaseVersion); }
        }

        public Version DocumentVersion
        {
            get { return documentVersion; }
            set { documentVersion = value; OnPropertyChanged(()=>DocumentVersion); }
        }

        public Version ConsumptionDataVersion
        {
            get { return consumptionDataVersion; }
            set { consumptionDataVersion = value; OnPropertyChanged(()=>ConsumptionDataVersion); }
        }

        public Version WeatherDataVersion
        {
            get { return weatherDataVersion; }
            set { weatherDataVersion = value; OnPropertyChanged(()=>WeatherDataVersion); }
        }

        public NotifyingArrayList<UpdateFileInformation> PendingUpdates
        {
            get
            {
                return pendingUpdates;
            }
            set
            {
                // Replaces the whole list reference. Items added to or removed from the existing
                // NotifyingArrayList do not pass through this setter and do not raise this
                // notification.
                pendingUpdates = value;
                OnPropertyChanged( () => PendingUpdates );
            }
        }

        public DateTime? LastUpdate
        {
            get { return lastUpdate; }
            set 
            { 
                lastUpdate = value; 
                // Assigning null also raises the notification, the same as assigning a real time.
                OnPropertyChanged(()=>LastUpdate); 
            }
        }

        public double InverterEffectivenessMin
        {
            get { return inverterEffectivenessMin; }
            set { inverterEffectivenessMin = value; OnPropertyChanged( () => InverterEffectivenessMin ); }
        }

        public double InverterEffectivenessMax
        {
            get { return inverterEffectivenessMax; }
            set { inverterEffectivenessMax = value; OnPropertyChanged( () => InverterEffectivenessMax ); }
        }

        public int NumberOfColumnsInGeneratorMatrix
        {
            get { return numberOfColumnsInGeneratorMatrix; }
            set { numberOfColumnsInGeneratorMatrix = value; OnPropertyChanged( () => NumberOfColumnsInGeneratorMatrix ); }
        }

        public string UpdateMessageFile
        {
            get { return updateMessageFile; }
            set { updateMessageFile = value; OnPropertyChanged( () => UpdateMessageFile ); } 
        }

          /// <summary>
          /// IsProxyServerActive and ProxyServerAddress/Port are stored independently; address and
          /// port keep their values when the flag is turned off.
          /// </summary>
          public bool IsProxyServerActive
        {
            get { return isProxyServerActive; }
            set { isProxyServerActive = value; OnPropertyChanged( () => IsProxyServerActive ); }
        }

        public string ProxyServerAddress
        {
            get { return proxyServerAddress; }
            set
            {
                proxyServerAddress = value;
                OnPropertyChanged( () => ProxyServerAddress );
            }
        }

        public int ProxyServerPort
        {
            get { return proxyServerPort; }
            set
            {
                proxyServerPort = value;
                OnPropertyChanged( () => ProxyServerPort );
            }
        }

        /// <summary>
        /// Username and password below are kept whether or not this flag is set; the flag alone
        /// records whether authentication is switched on.
        /// </summary>
        public bool IsProxyServerAuthenticationActive
        {
            get { return isProxyServerAuthenticationActive; }
            set { isProxyServerAuthenticationActive = value; OnPropertyChanged( () => IsProxyServerAuthenticationActive ); }
        }

        public string ProxyServerUsername
        {
            get { return proxyServerUsername; }
            set
            {
                proxyServerUsername = value;
                OnPropertyChanged( () => ProxyServerUsername );
            }
        }

        public string ProxyServerPassword
        {
            get { return proxyServerPassword; }
            set
            {
                proxyServerPassword = value;
                OnPropertyChanged( () => ProxyServerPassword );
            }
        }

        /// <summary>
        /// Like the other tier limits, any int is accepted, including zero or negative values, and
        /// passed on unchanged.
        /// </summary>
        public int MaximumNumberOfProposalsFast
        {
            get { return maximumNumberOfProposalsFast; }
            set { maximumNumberOfProposalsFast = value; OnPropertyChanged( () => MaximumNumberOfProposalsFast ); }
        }

        public int MaximumNumberOfCalculationThreadsFast
        {
            get { return maximumNumberOfCalculationThreadsFast; }
            set { maximumNumberOfCalculationThreadsFast = value; OnPropertyChanged( () => MaximumNumberOfCalculationThreadsFast ); }
        }

        public int MaximumNumberOfProposalsStandard
        {
            get { return maximumNumberOfProposalsStandard; }
            set { maximumNumberOfProposalsStandard = value; OnPropertyChanged( () => MaximumNumberOfProposalsStandard ); }
        }

        public int MaximumNumberOfCalculationThreadsStandard
        {
            get { return maximumNumberOfCalculationThreadsStandard; }
            set { maximumNumberOfCalculationThreadsStandard = value; OnPropertyChanged( () => MaximumNumberOfCalculationThreadsStandard ); }
        }

        public int MaximumNumberOfProposalsBest
        {
            get { return maximumNumberOfProposalsBest; }
            set { maximumNumberOfProposalsBest = value; OnPropertyChanged( () => MaximumNumberOfProposalsBest ); }
        }

        public int MaximumNumberOfCalculationThreadsBest
        {
            get { return maximumNumberOfCalculationThreadsBest; }
            set { maximumNumberOfCalculationThreadsBest = value; OnPropertyChanged( () => MaximumNumberOfCalculationThreadsBest ); }
        }
        
        #endregion
    }
}
