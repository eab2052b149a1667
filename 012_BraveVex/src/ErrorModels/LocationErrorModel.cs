using RENMENO.EvbeZa.Domain.Validation;

namespace BraveVex.ErrorModels
{
    /// <summary>
    /// The error model for the location.
    /// </summary>
    public class LocationErrorModel : AbstractErrorModel
    {
        /// <summary>
        /// Each property holds the validation message for the matching location field, so a view
        /// can bind to it and show the message beside that field.
        /// </summary>
        private ValidationMessage regionID;
        /// <summary>
        /// Gets or sets the region identifier.
        /// </summary>
        /// <value>
        /// The region identifier.
        /// </value>
        public ValidationMessage RegionID
        {
            get
            {
                return this.regionID;
            }
            set
            {
                this.regionID = value;
                // Raising the change with a lambda ties the notification to the property name, so
                // a rename cannot leave a stale string behind.
                this.OnPropertyChanged(() => this.RegionID);
            }
        }

        private ValidationMessage countryID;
        /// <summary>
        /// Gets or sets the country identifier.
        /// </summary>
        /// <value>
        /// The country identifier.
        /// </value>
        public ValidationMessage CountryID
        {
            get
            {
                return this.countryID;
            }
            set
            {
                this.countryID = value;
                // Every setter raises the change even when the same message is assigned again, so
                // bound views refresh on each validation pass.
                this.OnPropertyChanged(() => this.CountryID);
            }
        }

        private ValidationMessage name;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public ValidationMessage Name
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
        /// The weather data fields are kept apart from the site's own region and country, so each
        /// can carry its own message.
        /// </summary>
        private ValidationMessage weatherDataRegionID;
        /// <summary>
        /// Gets or sets the weather data region identifier.
        /// </summary>
        /// <value>
        /// The weather data region identifier.
        /// </value>
        public ValidationMessage WeatherDataRegionID
        {
            get
            {
                return this.weatherDataRegionID;
            }
            set
            {
                this.weatherDataRegionID = value;
                this.OnPropertyChanged(() => this.WeatherDataRegionID);
            }
        }

        private ValidationMessage weatherDataCountryID;
        /// <summary>
        /// Gets or sets the weather data country identifier.
        /// </summary>
        /// <value>
        /// The weather data country identifier.
        /// </value>
        public ValidationMessage WeatherDataCountryID
        {
            get
            {
                return this.weatherDataCountryID;
            }
            set
            {
                this.weatherDataCountryID = value;
                this.OnPropertyChanged(() => this.WeatherDataCountryID);
            }
        }

        private ValidationMessage weatherDataGuid;
        /// <summary>
        /// Gets or sets the weather data unique identifier.
        /// </summary>
        /// <value>
        /// The weather data unique identifier.
        /// </value>
        public ValidationMessage WeatherDataGuid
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

        /// <summary>
        /// Setting a property to null clears its message; the setter does not check for null.
        /// </summary>
        private ValidationMessage defaultPowerGrid;
        /// <summary>
        /// Gets or sets the default power grid.
        /// </summary>
        /// <value>
        /// The default power grid.
        /// </value>
        public ValidationMessage DefaultPowerGrid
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
    }
}
