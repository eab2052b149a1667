/*
 * Holds one data access object per domain area in settable properties and hands them out by
 * interface type through Get. The editing hooks return this same instance, and SetFrom copies
 * references, so sources filled from one another share the same objects. Delete clears every
 * property.
 */
using System;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Data.DataAccess.Implementation;
using RENMENO.EvbeZa.Data.Decorators;
using RENMENO.EvbeZa.Domain.SearchResults;

namespace EvbeZa.Data
{
    public class DataSource : IDataSource
    {
        #region IDataSource Members

        public ICountryDataAccess CountryData { get; set; }

        public IInverterTypeDataAccess InverterData { get; set; }

        public ILoadProfileDataAccess LoadProfileData { get; set; }

        public ILocationDataAccess LocationData { get; set; }

        public IModuleManufacturerAccess ManufacturerData { get; set; }

        public IModuleTypeAccess ModuleData { get; set; }

        public IPowerGridAccess PowerGridData { get; set; }

        public IRegionDataAccess RegionData { get; set; }

        public IWeatherDataAccess WeatherData { get; set; }

        /// <summary>
        /// Compares the type argument for exact equality with each interface. Asking for a concrete
        /// class such as RegionDataCache therefore throws, even though it implements
        /// IRegionDataAccess. A property that was never set comes back as null rather than failing.
        /// </summary>
        public TDataAccess Get<TDataAccess>()
        {
            
            if (typeof(TDataAccess) == typeof(ICountryDataAccess))
            {
                return (TDataAccess)CountryData;
            }
            if (typeof(TDataAccess) == typeof(IInverterTypeDataAccess))
            {
                return (TDataAccess)InverterData;
            }
            if (typeof(TDataAccess) == typeof(ILoadProfileDataAccess))
            {
                return (TDataAccess)LoadProfileData;
            }
            if (typeof(TDataAccess) == typeof(ILocationDataAccess))
            {
                return (TDataAccess)LocationData;
            }
            if (typeof(TDataAccess) == typeof(IModuleManufacturerAccess))
            {
                return (TDataAccess)ManufacturerData;
            }
            if (typeof(TDataAccess) == typeof(IModuleTypeAccess))
            {
                return (TDataAccess)ModuleData;
            }
            if (typeof(TDataAccess) == typeof(IPowerGridAccess))
            {
                return (TDataAccess)PowerGridData;
            }
            if (typeof(TDataAccess) == typeof(IRegionDataAccess))
            {
                return (TDataAccess)RegionData;
            }
            if (typeof(TDataAccess) == typeof(IWeatherDataAccess))
            {
                return (TDataAccess)WeatherData;
            }
            
            // Reached for any type argument other than the nine interfaces checked above.
            throw new InvalidOperationException("Unknown Data Access Type!");
        }

	    protected void Reset()
	    {
	        CountryData = null;
            InverterData = null;
            LoadProfileData = null;
            LocationData = null;
            ManufacturerData = null;
            ModuleData = null;
            PowerGridData = null;
            RegionData = null;
            WeatherData = null;
	    }

		/// <summary>
		/// No copy is made here, so the backup is the live instance and later edits show through
		/// it. Subclasses can override this.
		/// </summary>
		public virtual IDataSource GetBackup()
		{
			return this;
		}

		public virtual IDataSource OpenForEditing()
		{
			return this;
		}

		/// <summary>
		/// Copies the nine references, not the objects behind them, so both sources then use the
		/// same data access instances. A null source throws on the first property read.
		/// </summary>
		public virtual void SetFrom(IDataSource source)
		{
            CountryData = source.CountryData;
            InverterData = source.InverterData;
            LoadProfileData = source.LoadProfileData;
            LocationData = source.LocationData;
            ManufacturerData = source.ManufacturerData;
            ModuleData = source.ModuleData;
            PowerGridData = source.PowerGridData;
            RegionData = source.RegionData;
            WeatherData = source.WeatherData;
		}

		/// <summary>
		/// Only drops the references through Reset; nothing is removed from the wrapped data access
		/// objects. Afterwards Get returns null for every known interface.
		/// </summary>
		public virtual void Delete()
		{
			Reset();
		}

		#endregion
    }
}
