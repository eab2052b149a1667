/*
 * Presents one load profile to the UI as a set of change-notifying properties over plain fields.
 * Each setter stores its value and then raises a change notification for that property on every
 * assignment. AdditionalInitialization builds a kilowatt energy container and registers it with
 * the measured-values manager against EnergyUsage, which ties the raw value to its display form.
 * Translate refreshes Name and Description from their keys for profiles that are not user-defined,
 * and then hands on to the base class.
 */
namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    using System;
    using System.Linq.Expressions;

    using RENMENO.EvbeZa.Common.UnitsOfMeasure;
    using RENMENO.EvbeZa.Contracts.Entities;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

    /// <summary>
    /// Implements ILoadProfile, so code written against that contract can read and write a profile
    /// through this adapter. The base class receives the managed id, release callback and factory
    /// unchanged.
    /// </summary>
    public class LoadProfilePresentationAdapter : AbstractSingleEntityPresentationAdapter<LoadProfilePresentationAdapter>, ILoadProfile
    {
        #region Private Fields

        private Guid profileID;

        private string nameKey;

        private string name;

        private string descriptionKey;

        private string description;

        private ProfileType profileType;

        private double isUserDefined;

        private double energyUsage;

        #endregion Private Fields

        public LoadProfilePresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }

        #region Public Properties

        public Guid ProfileID
        {
            get
            {
                return this.profileID;
            }

            set
            {
                this.profileID = value;
                // The notification comes after the store, so a listener that reads ProfileID sees
                // the new value. There is no equality check, so assigning the same value notifies
                // again, and the same holds for every setter in this class.
                this.OnPropertyChanged(() => this.ProfileID);
            }
        }

        public string NameKey
        {
            get
            {
                return this.nameKey;
            }

            set
            {
                this.nameKey = value;
                this.OnPropertyChanged(() => this.NameKey);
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

        public string DescriptionKey
        {
            get
            {
                return this.descriptionKey;
            }

            set
            {
                this.descriptionKey = value;
                this.OnPropertyChanged(() => this.DescriptionKey);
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

        public ProfileType ProfileType
        {
            get
            {
                return this.profileType;
            }

            set
            {
                this.profileType = value;
                this.OnPropertyChanged(() => this.ProfileType);
            }
        }

        public double IsUserDefined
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

        public double EnergyUsage
        {
            get
            {
                return this.energyUsage;
            }

            set
            {
                this.energyUsage = value;
                this.OnPropertyChanged(() => this.EnergyUsage);
            }
        }

        /// <summary>
        /// Stays null until AdditionalInitialization runs, since nothing else in this class assigns
        /// it.
        /// </summary>
        public EnergyValueContainer EnergyUsageMeasuredValue { get; private set; }

        #endregion Public Properties

        protected override void AdditionalInitialization()
        {
            // Under .NET numeric formatting, the "0" format string shows no decimal places, so
            // 12.6 kW would read as 13.
            this.EnergyUsageMeasuredValue = new EnergyValueContainer(false) { UnitOfMeasure = UnitOfMeasure.KiloWatt, FormatString = "0" };
            this.MeasuredValuesManager.RegisterMeasuredValue(x => x.EnergyUsage, this.EnergyUsageMeasuredValue);
        }

        public override void Translate()
        {
            // User-defined profiles keep the name and description as entered. All other profiles
            // have both overwritten from their keys on every call, and each write raises its
            // change notification.
            if (ProfileType != ProfileType.UserDefined)
            {
                Name = this.TranslationManager.TranslateString(NameKey);
                Description = this.TranslationManager.TranslateString(DescriptionKey);
            }

            base.Translate();
        }
    }
}
