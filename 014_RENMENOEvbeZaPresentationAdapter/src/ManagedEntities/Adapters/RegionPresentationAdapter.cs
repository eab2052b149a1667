/*
 * Presents a region entity with a Guid identifier and two name variants, national and
 * international. Translate picks the displayed RegionName from them for the current language
 * through TranslationTools, and each property setter stores its value and raises a change
 * notification.
 */
using System;
using RENMENO.EvbeZa.Internationalization;
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    public class RegionPresentationAdapter : AbstractSingleEntityPresentationAdapter<RegionPresentationAdapter>
    {
        public RegionPresentationAdapter(Int64 managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory) :
            base((Int64?)managedId, releaseCallback, factory)
        { }

        #region IPresentationAdapter members

        /// <summary>
        /// Returns false for every instance; what this answer controls is decided by the base
        /// class.
        /// </summary>
        protected override Boolean IsAutoCommitOverridable()
        {
            return false;
        }

        /// <summary>
        /// Empty: unlike PowerGridPresentationAdapter, nothing is registered with the
        /// measured-values manager here.
        /// </summary>
        protected override void AdditionalInitialization()
        {

        }

        #endregion // IPresentationAdapter members

        #region Properties

        public Guid RegionID
        {
            get { return _regionID; }
            set
            {
                _regionID = value;
                OnPropertyChanged(() => RegionID);
            }
        }

        public String RegionNameNational
        {
            get
            {
                return _regionNameNational;
            }
            set
            {
                _regionNameNational = value;
                OnPropertyChanged(() => RegionNameNational);
            }
        }

        public String RegionNameInternational
        {
            get
            {
                return _regionNameInternational;
            }
            set
            {
                _regionNameInternational = value;
                OnPropertyChanged(() => RegionNameInternational);
            }
        }

        /// <summary>
        /// Derived value that is replaced on every Translate call, so when the source names change,
        /// assign RegionNameNational and RegionNameInternational instead of this property.
        /// </summary>
        public String RegionName
        {
            get
            {
                return _regionName;
            }
            set
            {
                _regionName = value;
                OnPropertyChanged(() => RegionName);
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Runs the base translation first and only then selects RegionName, passing the current
        /// language and both name variants. RegionName changes only when this method is called, not
        /// when either name is set.
        /// </summary>
        public override void Translate()
        {
            base.Translate();
            RegionName = TranslationTools.GetNationalGermanTranslation(TranslationManager.CurrentLanguage, RegionNameNational, RegionNameInternational);
        }

        #endregion // Methods

        #region Fields

        Guid _regionID;

        String _regionNameNational;

        String _regionNameInternational;

        String _regionName;

        #endregion // Fields
    }
}
