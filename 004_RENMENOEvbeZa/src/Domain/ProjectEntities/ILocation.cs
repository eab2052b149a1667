/*
 * Contract for a location record with Guid identifiers for the location and its country, national
 * and international names, and latitude and longitude with adjustments. It also holds azimuth and
 * inclination proposals, a default GridCode and a nominal power range from NomPowerFrom to
 * NomPowerTo.
 */
using RENMENO.EvbeZa.Contracts.Types;
using System;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public interface ILocation
    {
        double AzimuthProposal { get; set; }
        Guid CountryID { get; set; }
        GridCode DefaultPowerGrid { get; set; }
        int dT { get; set; }
        double Factor { get; set; }
        double ImbalanceLoad { get; set; }
        double InclinationProposal { get; set; }
        bool IsUserDefined { get; set; }
        DateTime LastUpdate { get; set; }
        double Latitude { get; set; }
        Guid LocationID { get; set; }
        string LocationNameInternational { get; set; }
        string LocationNameNational { get; set; }
        double Longitude { get; set; }
        double LongitudeAdust { get; set; }
        string Name { get; set; }
        int NomPowerFrom { get; set; }
        int NomPowerTo { get; set; }
        /// <summary>
        /// Weather data is referenced twice, by the int WeatherDataID and by WeatherDataGuid, and
        /// nothing here ties the two together.
        /// </summary>
        int WeatherDataID { get; set; }
        Guid WeatherDataGuid { get; set; }
        double TimeAdjust { get; set; }
    }
}
