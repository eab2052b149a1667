/*
 * Declares picture set storage keyed by an Int32 id, with lookup, add, update, delete and a
 * listing of all sets, plus a settable delegate of type Func<PictureSet>.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IPictureSetDataAccess : IDataAccess
  {
    Func<PictureSet> FnGetNewPictureSet { set; }

    PictureSet GetPictureSet(Int32 pictureId);

    void AddPictureSet(PictureSet pictureSet);

    void UpdatePictureSet(PictureSet pictureSet);

    void DeletePictureSet(Int32 pictureId);

    IList<PictureSet> GetAllPictureSets();
  }
}
