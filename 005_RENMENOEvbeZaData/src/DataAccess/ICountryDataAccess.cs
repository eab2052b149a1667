/*
 * Declares country storage: lookup by Guid, listing all countries or those of one region, and add
 * and update, which both return a Guid; FnGetNewCountry can be set but not read.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface ICountryDataAccess : IDataAccess
  {
    Func<Country> FnGetNewCountry {set;}

    Country GetCountry(Guid id);

    Guid AddCountry(Country country);

    Guid UpdateCountry(Country country);

    IList<Country> GetCountries();

    IList<Country> GetCountriesForRegion(Guid RegionID);
  }
}
