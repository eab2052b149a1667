using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Contracts.Entities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
	/// <summary>
	/// Consumption profile for a household or commercial load; every setter raises a
	/// property-change notification.
	/// </summary>
	public class LoadProfile : AbstractManagedEntity, ILoadProfile
	{
        #region private variables

        private Guid profileID;
        private int consumptionDataID;
        private Guid consumptionDataGuid;
        private string name;
        private string nameKey;
        private string description;
        private string descriptionKey;
        private ProfileType profileType;
        private double[] parameters;
        /// <summary>
        /// Unit depends on the load kind: kW for object profiles, kWh for houses.
        /// </summary>
        private double profileEnergy;       // energy within one day (object: kW; house: kWh)
        private double energyUsage;         // annual energy consumption [kWh/a] (only valid for household loads)
        /// <summary>
        /// 00 marks generic object profiles rather than a particular country.
        /// </summary>
        private int countryCode;     // country code for house loads (00 for generic object profiles)
        /// <summary>
        /// Stored as 0 or 1 instead of a bool: 0 is a predefined profile, 1 is defined by the user.
        /// </summary>
        private int isUserDefined;            // [0/1] 0: already defined ; 1: user defined profile)
        private DateTime lastUpdate;

        #endregion private variables



        #region Accessors
        /// <summary>
        /// Unique ID
        /// </summary>
        public Guid ProfileID
        {
            get { return this.profileID; }
            set
            {
                this.profileID = value;
                this.OnPropertyChanged(() => this.ProfileID);
            }
        }

        /// <summary>
        /// Unique ID from import/export performance fies
        /// </summary>
        public int ConsumptionDataID
        {
            get { return this.consumptionDataID; }
            set
            {
                this.consumptionDataID = value;
                this.OnPropertyChanged(() => this.ConsumptionDataID);
            }
        }

        /// <summary>
        /// Unique ID from import/export performance fies
        /// </summary>
        public Guid ConsumptionDataGuid
        {
            get { return this.consumptionDataGuid; }
            set
            {
                this.consumptionDataGuid = value;
                this.OnPropertyChanged(() => this.ConsumptionDataGuid);
            }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }


        public string NameKey
        {
            get { return this.nameKey; }
            set
            {
                this.nameKey = value;
                this.OnPropertyChanged(() => this.NameKey);
            }
        }



        /// <summary>
        /// clear text description
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
                this.OnPropertyChanged(() => this.Description);
            }
        }

        /// <summary>
        /// description key for language resource translation
        /// </summary>
        public string DescriptionKey
        {
            get { return this.descriptionKey; }
            set
            {
                this.descriptionKey = value;
                this.OnPropertyChanged(() => this.DescriptionKey);
            }
        }

        /// <summary>
        /// Profile type flag
        /// </summary>
        public ProfileType ProfileType
        {
            get { return this.profileType; }
            set
            {
                this.profileType = value;
                this.OnPropertyChanged(() => this.ProfileType);
            }
        }

        /// <summary>
        /// Parameters which describe the load profile
        /// </summary>
        public double[] Parameters
        {
            // The array is returned by reference, so changing its elements raises no change
            // notification; only assigning a new array does.
            get { return this.parameters; }
            set
            {
                this.parameters = value;
                this.OnPropertyChanged(() => this.Parameters);
            }
        }

        /// <summary>
        /// energy within one day (object: kW; house: kWh)
        /// </summary>
        public double ProfileEnergy
        {
            get { return this.profileEnergy; }
            set
            {
                this.profileEnergy = value;
                this.OnPropertyChanged(() => this.ProfileEnergy);
            }
        }

        /// <summary>
        /// annual energy consumption [kWh/a] (only valid for household loads)
        /// </summary>
        public double EnergyUsage
        {
            get { return this.energyUsage; }
            set
            {
                this.energyUsage = value;
                this.OnPropertyChanged(() => this.EnergyUsage);
            }
        }

        /// <summary>
        /// country code for house loads (00 for generic object profiles)
        /// </summary>
        public int CountryCode
        {
            get { return this.countryCode; }
            set
            {
                this.countryCode = value;
                this.OnPropertyChanged(() => this.CountryCode);
            }
        }

        /// <summary>
        /// [0/1] 0: already defined ; 1: user defined profile)
        /// </summary>
        public int IsUserDefined
        {
            get { return this.isUserDefined; }
            set
            {
                this.isUserDefined = value;
                this.OnPropertyChanged(() => this.IsUserDefined);
            }
        }


        /// <summary>
        /// Last change
        /// </summary>
        public DateTime LastUpdate
        {
            get { return this.lastUpdate; }
            set
            {
                this.lastUpdate = value;
                this.OnPropertyChanged(() => this.LastUpdate);
            }
        }
        #endregion Accessors


        #region Constructor

        /// <summary>
        /// Starts with a non-null empty key, an UNDEFINED type and an empty parameter array, so
        /// callers never meet nulls there.
        /// </summary>
        public LoadProfile()
            : base()
        {
            // Name and description stay null until set; only the key gets an empty default.
            this.nameKey = string.Empty;
            this.profileType = ProfileType.None;
            this.parameters = new double[0];
        }

        #endregion Constructor

    }

}
