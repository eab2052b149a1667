using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Allows access to the load profiles
    /// </summary>
    public interface ILoadProfileRepository
    {
        /// <summary>
        /// Returns a list with all load profiles.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Fetches renmeno and user load profiles
        /// </remarks>
        IList<LoadProfile> GetLoadProfiles();

        /// <summary>
        /// Returns a list with all load profiles for a given country
        /// </summary>
        /// <param name="country">The country.</param>
        /// <param name="ignoreLoadProfilesWithoutCountryCode"></param>
        /// <returns></returns>
        IList<LoadProfile> GetLoadProfilesByCountry(Country country, bool ignoreLoadProfilesWithoutCountryCode = true);

        /// <summary>
        /// Fetches a load profile
        /// </summary>
        /// <param name="profileId"></param>
        /// <returns></returns>
        LoadProfile GetLoadProfile(Guid profileId);


        /// <summary>
        /// Returns the updated version of a profile. Useful when a global profile has changed in the database while the  local
        /// entity informance has not yet been fetched.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        LoadProfile GetUpdatedEntity(LoadProfile profile);


        /// <summary>
        /// updates the profile in the persistent data base.
        /// </summary>
        /// <param name="profile"></param>
        void UpdateLoadProfile(LoadProfile profile);

        /// <summary>
        /// deletes the profile in the persistent data base.
        /// </summary>
        /// <param name="profileId"></param>
        void DeleteLoadProfile(Guid profileId);

        /// <summary>
        /// Adds the new load profile to the repository.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        Guid StoreLoadProfile(LoadProfile profile);

    }
}
