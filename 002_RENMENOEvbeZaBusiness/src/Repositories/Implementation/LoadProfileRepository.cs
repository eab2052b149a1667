/*
 * Load profile repository over the load profile data access. Most reads pass straight through, but
 * the country query filters the whole list in memory by a bit mask. GetUpdatedEntity keeps
 * whichever copy has the later LastUpdate. UpdateLoadProfile looks the ProfileID up to decide
 * between add and update. StoreLoadProfile decides only by whether the ID is set, and assigns a
 * new Guid first when it is not.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common;
using System.Linq;
using System;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class LoadProfileRepository : AbstractRepository<ILoadProfileDataAccess>, ILoadProfileRepository
    {
        public LoadProfileRepository(IRepositoryFactory factory, ILoadProfileDataAccess dataAccess) : base(factory, dataAccess) { }

        public IList<LoadProfile> GetLoadProfiles()
        {
            return DataAccess.GetLoadProfiles();
        }

        public IList<LoadProfile> GetLoadProfilesByCountry(Country country, bool ignoreLoadProfilesWithoutCountryCode = true)
        {
            // When no country is given, the mask is Int32.MaxValue, so only profiles whose code
            // has all 31 low bits set pass the filter below.
            int countryCode = (int)(country != null ?  country.WrLandID : Int32.MaxValue);
            // A profile matches when its CountryCode contains every bit of the mask. For example,
            // mask 4 and code 6 give 6 & 4 = 4, a match, while code 2 gives 0, no match.
            List<LoadProfile> profiles = DataAccess.GetLoadProfiles().Where(x => (x.CountryCode & countryCode) == countryCode).ToList();
            // Profiles with code 0 fail any non-zero mask. They are appended in a second pass over
            // the full list, and only when the caller asks for them.
            if (!ignoreLoadProfilesWithoutCountryCode)
            {
                foreach (LoadProfile profile in DataAccess.GetLoadProfiles().Where(x => x.CountryCode == 0))
                {
                    profiles.Add(profile);
                }
            }
            return profiles;
        }

        public Domain.ProjectEntities.LoadProfile GetLoadProfile(Guid profileId)
        {
            return DataAccess.GetLoadProfile(profileId);
        }

        /// <summary>
        /// The stored copy is returned when its LastUpdate is equal or later. Otherwise the
        /// incoming profile is written and returned.
        /// </summary>
        public LoadProfile GetUpdatedEntity(LoadProfile profile)
        {
            LoadProfile target = GetLoadProfile(profile.ProfileID);
            if (target == null || target.LastUpdate < profile.LastUpdate)
            {
                UpdateLoadProfile(profile);
            }
            else
            {
                profile = target;
            }
            return profile;
        }

        public void UpdateLoadProfile(LoadProfile profile)
        {
            LoadProfile target = GetLoadProfile(profile.ProfileID);
            if (target != null)
            {
                DataAccess.UpdateLoadProfile(profile);
            }
            else
            {
                DataAccess.AddLoadProfile(profile);
            }
        }

        public void DeleteLoadProfile(Guid profileId)
        {
            LoadProfile profile = GetLoadProfile(profileId);
            if (profile != null)
            {
                DataAccess.DeleteLoadProfile(profileId);
            }
        }

        /// <summary>
        /// Only an empty ID leads to an add. A set ID goes to UpdateLoadProfile on the data access
        /// without checking that the record exists.
        /// </summary>
        public Guid StoreLoadProfile(LoadProfile profile)
        {
            if(GuidTools.IsNullOrEmpty(profile.ProfileID))
            {
                profile.ProfileID = Guid.NewGuid();
                DataAccess.AddLoadProfile(profile);
            }
            else
            {
                DataAccess.UpdateLoadProfile(profile);
            }
            return profile.ProfileID;
        }
    }
}
