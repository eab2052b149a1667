/*
 * Exposes a power grid entity to the presentation layer as bindable properties, each of whose
 * setters stores the value and raises a change notification for that property. During
 * AdditionalInitialization the string voltage gets a VoltageValueContainer, registered with the
 * measured-values manager under the StringVoltage property, which links the plain Double to a
 * unit-aware display value. Translate derives the Description text from DescriptionKey through the
 * translation manager, and ToString shows the display name.
 */
using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Repräsentiert einen Prasentationsadapter für das Managed Entity PowerGrid.
    /// </summary>
    public class PowerGridPresentationAdapter : AbstractSingleEntityPresentationAdapter<PowerGridPresentationAdapter>, IDisposable
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PowerGridPresentationAdapter"/> Klasse.
        /// </summary>
        /// <param name="managedId">Die Id des Aggregats.</param>
        /// <param name="releaseCallback">Die Callback Methode, die beim Dispose des Adapters aufgerufen wird. Dadurch wird ggf. der Adapter aus dem Pool freigegeben.</param>
        /// <param name="factory">Die Factory. Wird für Aufrufe von außerhalb benötigt.</param>
        internal PowerGridPresentationAdapter(Int64 managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base((Int64?)managedId, releaseCallback, factory)
        {
        }

        #region Methods

        /// <summary>
        /// The container has to exist before registration, since the registration passes the
        /// instance together with the StringVoltage selector; StringVoltageMeasuredValue stays null
        /// until this runs.
        /// </summary>
        protected override void AdditionalInitialization()
        {
            StringVoltageMeasuredValue = new VoltageValueContainer();
            MeasuredValuesManager.RegisterMeasuredValue<Double>(x => x.StringVoltage, StringVoltageMeasuredValue);
        }

        #endregion // Methods

        #region Properties

        public Int32 GridID
        {
            get
            {
                return _gridID;
            }
            set
            {
                _gridID = value;
                // Like every setter here, it assigns and notifies without comparing old and new
                // value, so assigning the same value again still raises PropertyChanged.
                OnPropertyChanged(() => GridID);
            }
        }

        public GridCode GridCode
        {
            get
            {
                return _gridCode;
            }
            set
            {
                _gridCode = value;
                OnPropertyChanged(() => GridCode);
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                OnPropertyChanged(() => DisplayName);
            }
        }

        public Int32 DisplayNameSortBy
        {
            get
            {
                return _displayNameSortBy;
            }
            set
            {
                _displayNameSortBy = value;
                OnPropertyChanged(() => DisplayNameSortBy);
            }
        }

        /// <summary>
        /// Holds the voltage as a plain Double; StringVoltageMeasuredValue, registered for this
        /// property in AdditionalInitialization, carries its unit-aware form.
        /// </summary>
        public Double StringVoltage
        {
            get
            {
                return _stringVoltage;
            }
            set
            {
                _stringVoltage = value;
                OnPropertyChanged(() => StringVoltage);
            }
        }

        /// <summary>
        /// Assigned only in AdditionalInitialization; the private setter keeps callers from
        /// replacing the registered container.
        /// </summary>
        public VoltageValueContainer StringVoltageMeasuredValue { get; private set; }

        /// <summary>
        /// Nullable, so a grid can carry no outer voltage at all; null is stored and notified like
        /// any other value.
        /// </summary>
        public Nullable<Double> OuterVoltage
        {
            get
            {
                return _outerVoltage;
            }
            set
            {
                _outerVoltage = value;
                OnPropertyChanged(() => OuterVoltage);
            }
        }

        public GridType GridType
        {
            get
            {
                return _gridType;
            }
            set
            {
                _gridType = value;
                OnPropertyChanged(() => GridType);
            }
        }

        /// <summary>
        /// The setter keeps the array reference it is given, so changing the array's bytes
        /// afterwards raises no notification.
        /// </summary>
        public Byte[] SmallImage
        {
            get
            {
                return _smallImage;
            }
            set
            {
                _smallImage = value;
                OnPropertyChanged(() => SmallImage);
            }
        }

        public Byte[] LargeImage
        {
            get
            {
                return _largeImage;
            }
            set
            {
                _largeImage = value;
                OnPropertyChanged(() => LargeImage);
            }
        }

        /// <summary>
        /// Input for Translate: setting the key alone leaves Description unchanged until Translate
        /// runs.
        /// </summary>
        public String DescriptionKey
        {
            get
            {
                return _descriptionKey;
            }
            set
            {
                _descriptionKey = value;
                OnPropertyChanged(() => DescriptionKey);
            }
        }

        /// <summary>
        /// Overwritten on each Translate call with the translation of DescriptionKey, so a value
        /// assigned directly lasts only until the next translation.
        /// </summary>
        public String Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged(() => Description);
            }
        }

        public Boolean IsMediumVoltage
        {
            get
            {
                return _isMediumVoltage;
            }
            set
            {
                _isMediumVoltage = value;
                OnPropertyChanged(() => IsMediumVoltage);
            }
        }

        public Boolean ACCalculationAllowed
        {
            get
            {
                return _acCalculationAllowed;
            }
            set
            {
                _acCalculationAllowed = value;
                OnPropertyChanged(() => ACCalculationAllowed);
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Resolves Description before running the base translation, whereas
        /// RegionPresentationAdapter calls the base first and then derives its name.
        /// </summary>
        public override void Translate()
        {
            Description = TranslationManager.TranslateString(DescriptionKey);
            base.Translate();
        }

        /// <summary>
        /// Returns DisplayName as is, which is null until a display name has been assigned.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// Identifiziert den Netztyp.
        /// </summary>
        private Int32 _gridID;

        /// <summary>
        /// Der Netzcode.
        /// </summary>
        private GridCode _gridCode;

        /// <summary>
        /// Der Name zur Anzeige.
        /// </summary>
        private String _displayName;

        /// <summary>
        /// Der Sortierwert des Anzeigenamens.
        /// </summary>
        private Int32 _displayNameSortBy;

        /// <summary>
        /// Die Spannung.
        /// </summary>
        private Double _stringVoltage;

        /// <summary>
        /// Die äußere Spannung.
        /// </summary>
        private Nullable<Double> _outerVoltage;

        /// <summary>
        /// Der Netztyp.
        /// </summary>
        private GridType _gridType;

        /// <summary>
        /// Das kleine Bild als Bytearray.
        /// </summary>
        private Byte[] _smallImage;

        /// <summary>
        /// Das große Bild als Bytearray.
        /// </summary>
        private Byte[] _largeImage;

        /// <summary>
        /// Key passed to the translation manager; the translated text ends up in _description.
        /// </summary>
        private String _descriptionKey;
        private String _description;
        private Boolean _isMediumVoltage;
        private Boolean _acCalculationAllowed;

        #endregion Fields
    }
}
