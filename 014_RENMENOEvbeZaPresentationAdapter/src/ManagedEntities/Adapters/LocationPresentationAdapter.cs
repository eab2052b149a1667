/*
 * Presents one location as change-notifying properties: its coordinates, weather-data source, grid
 * and power settings. It implements ILocation on top of the shared single-entity adapter base.
 * Every setter stores its field and then raises a change notification for that property, whether
 * or not the value changed. The constructor creates the power container for ImbalanceLoad,
 * switches it to the Watts group, sets it to kVA and registers it with the measured-values
 * manager, which leaves AdditionalInitialization with nothing to do. Translate first runs the base
 * translation and then rebuilds LocationName from the current language and the national and
 * international names.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    using System;
    using System.Linq.Expressions;

    using RENMENO.EvbeZa.Common.UnitsOfMeasure;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Internationalization;

    public class LocationPresentationAdapter : AbstractSingleEntityPresentationAdapter<LocationPresentationAdapter>, ILocation
    {
        #region Private Fields

        /// <summary>
        /// Country, location and weather-data identifiers are stored independently, and setting one
        /// never updates another.
        /// </summary>
        private Guid countryID;

        private Guid locationID;

        /// <summary>
        /// Weather data has both an int id and a Guid here. The two setters are separate, so
        /// keeping them consistent is up to the caller.
        /// </summary>
        private int weatherDataID;

        private Guid weatherDataGuid;

        private GridCode defaultPowerGrid;

        public string name;

        public string locationNameNational;
        public string locationNameInternational;

        public string locationName;

        public double longitude;

        public double longitudeAdust;

        public double latitude;

        public double azimuthProposal;

        public double inclinationProposal;

        private int nomPowerFrom;

        private int nomPowerTo;

        private double imbalanceLoad;

        private int _dt;

        private double factor;

        private bool isUserDefined;

        private bool isWeatherDataUserDefined;

        private DateTime lastUpdate;

        private double timeZone;

        private string sourceFile;

        private WeatherDataFormat sourceFormat;

        private string reference;

        private string description;

        private double timeAdjust;

        #endregion Private Fields

        #region Public Constructors and Destructors

        /// <summary>
        /// The constructor body uses MeasuredValuesManager, so the base constructor, which runs
        /// first, has to make it available. As a result the container is in place before any
        /// property can be set.
        /// </summary>
        public LocationPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
            // "ImbalanceLoadMeasuredValue" represents presentation behavior only. It does not belong into the domain.
            // Adding it to PropertyName based settings allows complete separation of domain and presentation logic
            // (measure value conversion, cut-off, etc.)
            this.ImbalanceLoadMeasuredValue = new PowerValueContainer(false);
            // The unit is assigned after the group switch, so KiloVA is the unit in effect once
            // construction finishes, whatever unit the switch itself picks.
            this.ImbalanceLoadMeasuredValue.SwitchGroup(UnitOfMeasureGroup.Watts);
            this.ImbalanceLoadMeasuredValue.UnitOfMeasure = UnitOfMeasure.KiloVA;

            // Registration is keyed by the ImbalanceLoad property, which links the raw double to
            // this container. The property setter itself stores the value unchanged.
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.ImbalanceLoad, this.ImbalanceLoadMeasuredValue);
        }

        #endregion Public Constructors and Destructors

        #region Protected Methods

        /// <summary>
        /// Gives the same fixed answer, false, for every location, regardless of any property
        /// value.
        /// </summary>
        protected override bool IsAutoCommitOverridable()
        {
            return false;
        }

        /// <summary>
        /// Left empty because the only measured-value setup for locations happens in the
        /// constructor, unlike the load profile adapter, which registers its container here.
        /// </summary>
        protected override void AdditionalInitialization()
        {
        }

        #endregion Protected Methods

        #region Public Properties

        public Guid CountryID
        {
            get
            {
                return this.countryID;
            }

            set
            {
                this.countryID = value;
                this.OnPropertyChanged(() => this.CountryID);
            }
        }

        public Guid LocationID
        {
            get
            {
                return this.locationID;
            }

            set
            {
                this.locationID = value;
                this.OnPropertyChanged(() => this.LocationID);
            }
        }

        public int WeatherDataID
        {
            get
            {
                return this.weatherDataID;
            }

            set
            {
                this.weatherDataID = value;
                this.OnPropertyChanged(() => this.WeatherDataID);
            }
        }

        public Guid WeatherDataGuid
        {
            get
            {
                return this.weatherDataGuid;
            }

            set
            {
                this.weatherDataGuid = value;
                this.OnPropertyChanged(() => this.WeatherDataGuid);
            }
        }

        public GridCode DefaultPowerGrid
        {
            get
            {
                return this.defaultPowerGrid;
            }

            set
            {
                this.defaultPowerGrid = value;
                this.OnPropertyChanged(() => this.DefaultPowerGrid);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// LocationNameNational and LocationNameInternational are the inputs Translate uses.
        /// Setting either one does not refresh LocationName, which changes only on the next
        /// Translate call.
        /// </summary>
        public string LocationNameNational
        {
            get
            {
                return this.locationNameNational;
            }

            set
            {
                this.locationNameNational = value;
                this.OnPropertyChanged(() => this.LocationNameNational);
            }
        }

        public string LocationNameInternational
        {
            get
            {
                return this.locationNameInternational;
            }

            set
            {
                this.locationNameInternational = value;
                this.OnPropertyChanged(() => this.LocationNameInternational);
            }
        }

        /// <summary>
        /// Any value written here is replaced the next time Translate runs, because Translate
        /// always recomputes it.
        /// </summary>
        public string LocationName
        {
            get
            {
                return this.locationName;
            }

            set
            {
                this.locationName = value;
                this.OnPropertyChanged(() => this.LocationName);
            }
        }

        public double Longitude
        {
            get
            {
                return this.longitude;
            }

            set
            {
                this.longitude = value;
                this.OnPropertyChanged(() => this.Longitude);
            }
        }

        /// <summary>
        /// Stored and notified exactly as given; nothing in this class applies it to Longitude.
        /// </summary>
        public double LongitudeAdust
        {
            get
            {
                return this.longitudeAdust;
            }

            set
            {
                this.longitudeAdust = value;
                this.OnPropertyChanged(() => this.LongitudeAdust);
            }
        }

        public double Latitude
        {
            get
            {
                return this.latitude;
            }

            set
            {
                this.latitude = value;
                this.OnPropertyChanged(() => this.Latitude);
            }
        }

        public double AzimuthProposal
        {
            get
            {
                return this.azimuthProposal;
            }

            set
            {
                this.azimuthProposal = value;
                this.OnPropertyChanged(() => this.AzimuthProposal);
            }
        }

        public double InclinationProposal
        {
            get
            {
                return this.inclinationProposal;
            }

            set
            {
                this.inclinationProposal = value;
                this.OnPropertyChanged(() => this.InclinationProposal);
            }
        }

        public int NomPowerFrom
        {
            get
            {
                return this.nomPowerFrom;
            }

            set
            {
                this.nomPowerFrom = value;
                this.OnPropertyChanged(() => this.NomPowerFrom);
            }
        }

        public int NomPowerTo
        {
            get
            {
                return this.nomPowerTo;
            }

            set
            {
                this.nomPowerTo = value;
                this.OnPropertyChanged(() => this.NomPowerTo);
            }
        }

        /// <summary>
        /// Holds the value as set. Its display counterpart is ImbalanceLoadMeasuredValue, which the
        /// constructor registers against this property.
        /// </summary>
        public double ImbalanceLoad
        {
            get
            {
                return this.imbalanceLoad;
            }

            set
            {
                this.imbalanceLoad = value;
                this.OnPropertyChanged(() => this.ImbalanceLoad);
            }
        }

        /// <summary>
        /// Assigned once in the constructor and never replaced, so it is non-null for the adapter's
        /// whole life. The private setter keeps outside code from swapping it.
        /// </summary>
        public PowerValueContainer ImbalanceLoadMeasuredValue { get; private set; }

        /// <summary>
        /// Backed by _dt, and the notification is raised under the property name dT exactly as
        /// spelled.
        /// </summary>
        public int dT
        {
            get
            {
                return this._dt;
            }

            set
            {
                this._dt = value;
                this.OnPropertyChanged(() => this.dT);
            }
        }

        public double Factor
        {
            get
            {
                return this.factor;
            }

            set
            {
                this.factor = value;
                this.OnPropertyChanged(() => this.Factor);
            }
        }

        /// <summary>
        /// IsUserDefined and IsWeatherDataUserDefined are separate flags; setting one leaves the
        /// other untouched.
        /// </summary>
        public bool IsUserDefined
        {
            get
            {
                return this.isUserDefined;
            }

            set
            {
                this.isUserDefined = value;
                this.OnPropertyChanged(() => this.IsUserDefined);
            }
        }

        public bool IsWeatherDataUserDefined
        {
            get
            {
                return this.isWeatherDataUserDefined;
            }

            set
            {
                this.isWeatherDataUserDefined = value;
                this.OnPropertyChanged(() => this.IsWeatherDataUserDefined);
            }
        }

        public DateTime LastUpdate
        {
            get
            {
                return this.lastUpdate;
            }

            set
            {
                this.lastUpdate = value;
                this.OnPropertyChanged(() => this.LastUpdate);
            }
        }

        public double TimeZone
        {
            get
            {
                return this.timeZone;
            }

            set
            {
                this.timeZone = value;
                this.OnPropertyChanged(() => this.TimeZone);
            }
        }

        public string SourceFile
        {
            get
            {
                return this.sourceFile;
            }

            set
            {
                this.sourceFile = value;
                this.OnPropertyChanged(() => this.SourceFile);
            }
        }

        public WeatherDataFormat SourceFormat
        {
            get
            {
                return this.sourceFormat;
            }

            set
            {
                this.sourceFormat = value;
                this.OnPropertyChanged(() => this.SourceFormat);
            }
        }

        public string Reference
        {
            get
            {
                return this.reference;
            }

            set
            {
                this.reference = value;
                this.OnPropertyChanged(() => this.Reference);
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
                this.OnPropertyChanged(() => this.Description);
            }
        }

        public double TimeAdjust
        {
            get
            {
                return this.timeAdjust;
            }

            set
            {
                this.timeAdjust = value;
                this.OnPropertyChanged(() => this.TimeAdjust);
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The base translation runs first and LocationName is set afterwards. This way
        /// LocationName reflects the language current at this call, and anything the base step
        /// might assign to it is overridden. The assignment raises its change notification like any
        /// other setter.
        /// </summary>
        public override void Translate()
        {
            base.Translate();

            // The helper receives the current language and both name variants, and its return
            // value becomes LocationName. Which variant it returns is decided inside the helper,
            // not here.
            this.LocationName = TranslationTools.GetNationalGermanTranslation(
                TranslationManager.CurrentLanguage,
                this.LocationNameNational,
                this.LocationNameInternational);
        }

        #endregion Public Methods
    }
}
