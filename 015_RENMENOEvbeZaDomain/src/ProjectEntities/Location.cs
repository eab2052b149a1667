/*
 * Managed entity holding a site's reference data: identifiers, names, coordinates with proposed
 * orientation, weather-data source details, nominal-power bounds and a default power grid. Its
 * only behaviour is mapping the grid enum to an integer for XML serialization.
 */
using System;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public class Location : AbstractManagedEntity, ILocation
    {
        public Guid CountryID { get; set; }

        public Guid LocationID { get; set; }

        public int WeatherDataID { get; set; }

        public Guid WeatherDataGuid { get; set; }

        /// <summary>
        /// The enum itself is excluded from XML; DefaultPowerGridByteCode below is serialized in
        /// its place.
        /// </summary>
        [XmlIgnore]
        public GridCode DefaultPowerGrid { get; set; }

        public int DefaultPowerGridByteCode
        {
            get
            {
                // Getter and setter cast directly between GridCode and int. An integer with no
                // matching GridCode member is stored as is, without any error.
                return (int)DefaultPowerGrid;
            }
            set
            {
                DefaultPowerGrid = (GridCode)value;
            }
        }

        public String Name { get; set; }

        public String LocationNameNational { get; set; }

        public String LocationNameInternational { get; set; }

        public double Longitude { get; set; }

        public double LongitudeAdust { get; set; }

        public double Latitude { get; set; }

        public double AzimuthProposal { get; set; }

        public double InclinationProposal { get; set; }

        public double Factor { get; set; }

        public int dT { get; set; }

        public int NomPowerFrom { get; set; }

        public int NomPowerTo { get; set; }

        public double ImbalanceLoad { get; set; }

        public bool IsUserDefined { get; set; }

        public bool IsWeatherDataUserDefined { get; set; }

        public DateTime LastUpdate { get; set; }

        public double TimeZone { get; set; }


        /// <summary>
        /// Path to loaded weather data.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// Format Information on Input Data (WeatherData File)
        /// </summary>
        public WeatherDataFormat SourceFormat { get; set; }

        /// <summary>
        /// Contains the country the information was imported from. Only in use for WeatherDatain Excel Format ('XC')
        /// </summary>
        public String Reference { get; set; }

        public String Description { get; set; }
        public double TimeAdjust { get; set; }
    }
}
