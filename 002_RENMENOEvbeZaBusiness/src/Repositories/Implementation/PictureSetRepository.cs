/*
 * Picture-set repository over IPictureSetDataAccess. Reads forward directly, and GetUpdatedEntity
 * reconciles an incoming set with the stored one by LastUpdate.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class PictureSetRepository : AbstractRepository<IPictureSetDataAccess>, IPictureSetRepository
    {
        public PictureSetRepository(IRepositoryFactory factory, IPictureSetDataAccess dataAccess) : base(factory, dataAccess) { }

        #region implementation of IPictureSetRepository

        /// <summary>
        /// Retrieves all picture sets
        /// </summary>
        /// <returns>a list of all picture sets</returns>
        public IList<PictureSet> GetAllPictureSets()
        {
            return DataAccess.GetAllPictureSets();
        }

        /// <summary>
        /// Gets an existing picture set.
        /// </summary>
        /// <param name="pictureId">pictureID</param>
        /// <returns>The pictureset</returns>
        public PictureSet GetPictureSet(int pictureId)
        {
            return DataAccess.GetPictureSet(pictureId);
        }

        /// <summary>
        /// Returns the newer copy. When nothing is stored under PictureID, or the stored LastUpdate
        /// is earlier, the argument is written and returned. When the stored timestamp is equal or
        /// later, the stored set is returned unchanged.
        /// </summary>
        public PictureSet GetUpdatedEntity(PictureSet pictureSet)
        {
            var pSet = GetPictureSet(pictureSet.PictureID);
            if (pSet == null || pSet.LastUpdate < pictureSet.LastUpdate)
            {
                UpdatePictureSet(pictureSet);
            }
            else
            {
                pictureSet = pSet;
            }
            return pictureSet;
        }

        /// <summary>
        /// Upsert keyed on PictureID: an existing record is updated, otherwise the set is added.
        /// This repeats the lookup that GetUpdatedEntity has already made.
        /// </summary>
        public void UpdatePictureSet(PictureSet pictureSet)
        {
            PictureSet _pictureSet = GetPictureSet(pictureSet.PictureID);
            if (_pictureSet != null)
            {
                DataAccess.UpdatePictureSet(pictureSet);
            }
            else
            {
                DataAccess.AddPictureSet(pictureSet);
            }
        }

        #endregion
    }
}
