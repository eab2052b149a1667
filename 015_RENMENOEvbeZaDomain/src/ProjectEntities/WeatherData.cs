/*
 * A property bag for one weather data set: radiation and surrounding temperature series together
 * with location, time zone, source and scaling settings. It contains no validation, so array
 * lengths and consistency depend entirely on the code that fills it.
 */
using System;

using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;


namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Contains Weather Data
    /// </summary>
    public class WeatherData : AbstractManagedEntity
    {
        #region Properties

        public Guid ID {get;set;}
        public Double[] RadiationGlobalHorizontal { get; set; }
        public Double[] TempSurrounding { get; set; }
        public String Reference { get; set; }
        public String Description { get; set; }
        public Double Longitude { get; set; }
        public Double LongitudeAdust { get; set; }
        public Double Latitude { get; set; }
        public Double TimeZone { get; set; }
        public String SourceFile { get; set; }
        public WeatherDataFormat SourceFormat { get; set; }
        public Int32 Resolution { get; set; }
        public Double ScaleFactor { get; set; }
        public Double TimeAdjust { get; set; }

        #endregion
    }
}
