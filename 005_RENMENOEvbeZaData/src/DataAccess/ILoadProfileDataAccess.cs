/*
 * Declares load profile storage keyed by Guid, with lookup, add, update, delete and a full
 * listing; FnGetNewLoadProfile can be set but not read.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface ILoadProfileDataAccess : IDataAccess
  {
    Func<LoadProfile> FnGetNewLoadProfile { set; }

    LoadProfile GetLoadProfile(Guid profileId);

    void AddLoadProfile(LoadProfile profile);

    void UpdateLoadProfile(LoadProfile profile);

    void DeleteLoadProfile(Guid profileId);

    IList<LoadProfile> GetLoadProfiles();
  }
}
