using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// The country repository allows access to countries
    /// </summary>
    public interface ICountryRepository
    {
        /// <summary>
        /// Fetches a country.
        /// </summary>
        /// <param name="countryId">The country id.</param>
        /// <returns></returns>
        /// <remarks>
        /// Fetches only renmeno countries
        /// </remarks>
        Country GetCountry(Guid countryId);

        /// <summary>
        /// Returns a list with all countries, that are assigned to the user.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Fetches renmeno and user countries
        /// </remarks>
        IList<Country> GetCountries();

        /// <summary>
        /// Returns countries corresponding to a given region.
        /// </summary>
        /// <param name="regionID">The region ID.</param>
        /// <returns></returns>
        IList<Country> GetCountriesForRegion(Guid regionID);

        /// <summary>
        /// Updates or stores a country in the persistent data base.
        /// </summary>
        /// <param name="country"></param>
        void UpdateCountry(Country country);

        /// <summary>
        /// Merges all the contents of a repository into this repository.
        /// </summary>
        /// <param name="updateRepository">The update repository.</param>
        void Update(ICountryRepository updateRepository);


    }
}
