/*
 * Country repository that passes reads straight to the country data access and adds merge rules
 * for writes. UpdateCountry compares LastUpdate stamps before it writes. Update copies every
 * country of another repository into this one without checking stamps. Both look a country up
 * again before choosing between update and add.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    class CountryRepository : AbstractRepository<ICountryDataAccess>, ICountryRepository
    {
        public CountryRepository(IRepositoryFactory factory, ICountryDataAccess dataAccess) : base(factory, dataAccess) { }

        public Country GetCountry(Guid countryId)
        {
            return DataAccess.GetCountry(countryId);
        }

        public IList<Country> GetCountries()
        {
            return DataAccess.GetCountries();
        }

        public IList<Country> GetCountriesForRegion(Guid regionID)
        {
            return DataAccess.GetCountriesForRegion(regionID);
        }

        /// <summary>
        /// A country that is not stored yet is added whatever its stamp. A stored one is
        /// overwritten only when the incoming LastUpdate is strictly later, so equal stamps leave
        /// storage unchanged.
        /// </summary>
        public void UpdateCountry(Country country)
        { 
            Country target = GetCountry(country.CountryID);
            if(target != null)
            {
                if (country.LastUpdate > target.LastUpdate)
                {
                    DataAccess.UpdateCountry(country);
                }
                else if (target.LastUpdate > country.LastUpdate)
                {
                    country = target;
                }
            }
            else
            {
                DataAccess.AddCountry(country);
            }
        }

        /// <summary>
        /// Unlike UpdateCountry, the source always wins here: an existing country is overwritten
        /// even when its stored LastUpdate is newer.
        /// </summary>
        public void Update(ICountryRepository updateRepository)
        {
            foreach (Country country in updateRepository.GetCountries())
            {
                if (DataAccess.GetCountry(country.CountryID) != null)
                {
                    DataAccess.UpdateCountry(country);
                }
                else
                {
                    DataAccess.AddCountry(country);
                }
            }
        }
    }
}
