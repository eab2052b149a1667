using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    ///<summary>
    /// Presentation adapter class for managed entity type <see cref="Subgenerator">Subgenerator</see>.
    ///</summary>
    public class SubgeneratorPresentationAdapter : AbstractSingleEntityPresentationAdapter<SubgeneratorPresentationAdapter>, System.IDisposable
    {
        #region fields

        /// <summary>
        /// All figures are nullable so that an unset or not yet calculated value stays distinct
        /// from zero.
        /// </summary>
        private long? parentManagedId;
        private long? connectedMppTrackerManagedId;
        private int? stringCount;
        private int? modulesPerString;
        private int? minAllowedStrings;
        private int? maxAllowedStrings;
        private int? minAllowedModulesPerString;
        private int? maxAllowedModulesPerString;
        private double? uGen0TMin;
        private double? uGenMPPmin;
        private double? uGenMPPmax;
        private double? uGenMPPdes;
        private double? iGenDCMax;
        private double? iGenDCSCMax;
        private double? subgeneratorArea;
        private int? totalModuleCount;
        private double? pTotal;
        private double? iGenDCSC;

        #endregion

        #region properties

        ///<summary>
        /// Returns or sets the parentManagedId.
        ///</summary>
        public long? ParentManagedId
        {
            get { return parentManagedId; }
            set
            {
                parentManagedId = value;
                OnPropertyChanged( () => ParentManagedId );
            }
        }

        ///<summary>
        /// Returns or sets the connectedMppTrackerManagedId.
        ///</summary>
        public long? ConnectedMPPTrackerManagedId
        {
            get { return connectedMppTrackerManagedId; }
            set
            {
                connectedMppTrackerManagedId = value;
                OnPropertyChanged( () => ConnectedMPPTrackerManagedId );
            }
        }

        ///<summary>
        /// Returns or sets the stringCount.
        ///</summary>
        public int? StringCount
        {
            get { return stringCount; }
            set
            {
                stringCount = value;
                OnPropertyChanged( () => StringCount );
            }
        }

        ///<summary>
        /// Returns or sets the modulesPerString.
        ///</summary>
        public int? ModulesPerString
        {
            get { return modulesPerString; }
            set
            {
                modulesPerString = value;
                OnPropertyChanged( () => ModulesPerString );
            }
        }

        ///<summary>
        /// Returns or sets the minAllowedStrings.
        ///</summary>
        public int? MinAllowedStrings
        {
            get { return minAllowedStrings; }
            set
            {
                minAllowedStrings = value;
                OnPropertyChanged( () => MinAllowedStrings );
            }
        }

        ///<summary>
        /// Returns or sets the maxAllowedStrings.
        ///</summary>
        public int? MaxAllowedStrings
        {
            get { return maxAllowedStrings; }
            set
            {
                maxAllowedStrings = value;
                OnPropertyChanged( () => MaxAllowedStrings );
            }
        }

        ///<summary>
        /// Returns or sets the minAllowedModulesPerString.
        ///</summary>
        public int? MinAllowedModulesPerString
        {
            get { return minAllowedModulesPerString; }
            set
            {
                minAllowedModulesPerString = value;
                OnPropertyChanged( () => MinAllowedModulesPerString );
            }
        }

        ///<summary>
        /// Returns or sets the maxAllowedModulesPerString.
        ///</summary>
        public int? MaxAllowedModulesPerString
        {
            get { return maxAllowedModulesPerString; }
            set
            {
                maxAllowedModulesPerString = value;
                OnPropertyChanged( () => MaxAllowedModulesPerString );
            }
        }

        ///<summary>
        /// Returns or sets the UGen0TMin.
        ///</summary>
        public double? UGen0TMin
        {
            // Every setter raises OnPropertyChanged unconditionally, even when the new value
            // equals the old one.
            get { return uGen0TMin; }
            set
            {
                uGen0TMin = value;
                OnPropertyChanged( () => UGen0TMin );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the UGen0TMin property.
        ///</summary>

        public VoltageValueContainer UGen0TMinMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the uGenMPPmin.
        ///</summary>
        public double? UGenMPPmin
        {
            get { return uGenMPPmin; }
            set
            {
                uGenMPPmin = value;
                OnPropertyChanged( () => UGenMPPmin );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the UGenMPPmin property.
        ///</summary>

        public VoltageValueContainer UGenMPPminMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the uGenMPPmax.
        ///</summary>
        public double? UGenMPPmax
        {
            get { return uGenMPPmax; }
            set
            {
                uGenMPPmax = value;
                OnPropertyChanged( () => UGenMPPmax );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the UGenMPPmax property.
        ///</summary>

        public VoltageValueContainer UGenMPPmaxMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the uGenMPPdes.
        ///</summary>
        public double? UGenMPPdes
        {
            get { return uGenMPPdes; }
            set
            {
                uGenMPPdes = value;
                OnPropertyChanged( () => UGenMPPdes );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the UGenMPPdes property.
        ///</summary>

        public VoltageValueContainer UGenMPPdesMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the iGenDCMax.
        ///</summary>
        public double? IGenDCMax
        {
            get { return iGenDCMax; }
            set
            {
                iGenDCMax = value;
                OnPropertyChanged( () => IGenDCMax );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the IGenDCMax property.
        ///</summary>

        public CurrentValueContainer IGenDCMaxMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the iGenDCSCMax.
        ///</summary>
        public double? IGenDCSCMax
        {
            get { return iGenDCSCMax; }
            set
            {
                iGenDCSCMax = value;
                OnPropertyChanged( () => IGenDCSCMax );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the IGenDCSCMax property.
        ///</summary>

        public CurrentValueContainer IGenDCSCMaxMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the areaGen.
        ///</summary>
        public double? AreaGen
        {
            // AreaGen is backed by the field subgeneratorArea, so the property name and field name
            // differ; OnPropertyChanged must still name AreaGen for bindings to update.
            get { return subgeneratorArea; }
            set
            {
                subgeneratorArea = value;
                OnPropertyChanged( () => AreaGen );
            }
        }

        ///<summary>
        /// Returns or sets the modulesGen.
        ///</summary>
        public int? ModulesGen
        {
            // ModulesGen is backed by totalModuleCount; it is stored as given and is not
            // recomputed from StringCount times ModulesPerString here.
            get { return totalModuleCount; }
            set
            {
                totalModuleCount = value;
                OnPropertyChanged( () => ModulesGen );
            }
        }

        ///<summary>
        /// Returns or sets the pGen.
        ///</summary>
        public double? PGen
        {
            // PGen is backed by pTotal and feeds PGenMeasuredValue through the registration in
            // AdditionalInitialization.
            get { return pTotal; }
            set
            {
                pTotal = value;
                OnPropertyChanged( () => PGen );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the PGen property.
        ///</summary>

        public AdjustedPowerValueContainer PGenMeasuredValue { get; private set; }


        ///<summary>
        /// Returns or sets the iGenDCSC.
        ///</summary>
        public double? IGenDCSC
        {
            get { return iGenDCSC; }
            set
            {
                iGenDCSC = value;
                OnPropertyChanged( () => IGenDCSC );
            }
        }

        ///<summary>
        /// Returns the measuredValue instance representing the IGenDCSC property.
        ///</summary>

        public CurrentValueContainer IGenDCSCMeasuredValue { get; private set; }

        #endregion

        #region ctors

        #region public

        #endregion public

        #region internal

        /// <summary>
        /// Internal so that instances are only created through the adapter source inside this
        /// assembly; the release callback is handed to the base and is invoked with this adapter
        /// when it is released.
        /// </summary>
        internal SubgeneratorPresentationAdapter( long managedId, System.Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback,
                                                  IPresentationAdapterSource factory )
            :
                base( managedId, releaseCallback, factory )
        {
        }

        #endregion internal

        #region private

        #endregion private

        #endregion ctors

        #region ctor call methods

        /// <summary>
        /// Builds one read-only measured value container per electrical figure and registers it
        /// against its property, so a change to the raw double is carried into the formatted
        /// voltage, current or power value. Runs during base construction via this override, so
        /// these containers exist before any caller reads the MeasuredValue properties.
        /// </summary>
        protected override void AdditionalInitialization()
        {
            // The power container gets the unit suffix "p"; the voltage and current containers
            // keep their default suffix.
            PGenMeasuredValue = new AdjustedPowerValueContainer(true)
                                {
                                    UnitOfMeasureSuffix = "p"
                                };
            // Each registration pairs a property selector with its container; registering the
            // wrong selector would show one figure under another's label without any error.
            MeasuredValuesManager.RegisterMeasuredValue( x => x.PGen, PGenMeasuredValue );
            // All containers are created with true, the read-only form, because these figures are
            // calculated results and are not edited through the adapter.
            UGenMPPminMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.UGenMPPmin, UGenMPPminMeasuredValue );
            UGenMPPmaxMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.UGenMPPmax, UGenMPPmaxMeasuredValue );
            UGenMPPdesMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.UGenMPPdes, UGenMPPdesMeasuredValue );
            // Registration order has no dependency between entries; UGen0TMin is registered after
            // the MPP voltages but could be placed anywhere in this method.
            UGen0TMinMeasuredValue = new VoltageValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.UGen0TMin, UGen0TMinMeasuredValue );
            IGenDCMaxMeasuredValue = new CurrentValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.IGenDCMax, IGenDCMaxMeasuredValue );
            IGenDCSCMaxMeasuredValue = new CurrentValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.IGenDCSCMax, IGenDCSCMaxMeasuredValue );
            IGenDCSCMeasuredValue = new CurrentValueContainer(true);
            MeasuredValuesManager.RegisterMeasuredValue( x => x.IGenDCSC, IGenDCSCMeasuredValue );
        }

        #endregion ctor call methods

        #region ManagedEntityListPresentationAdapter methods

        #region properties

        #endregion properties

        #region methods

        #endregion methods

        #endregion ManagedEntityListPresentationAdapter methods

        #region SubordinatedManagedEntityListPresentationAdapter methods

        #region properties

        #endregion properties

        #region methods

        #endregion methods

        #endregion SubordinatedManagedEntityListPresentationAdapter methods
    }
}
