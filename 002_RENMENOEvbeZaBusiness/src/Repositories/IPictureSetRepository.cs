using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Allows access to the picture sets.
    /// </summary>
    public interface IPictureSetRepository
    {
        /// <summary>
        /// Returns the list of all picture sets in the database.
        /// </summary>
        /// <returns></returns>
        IList<PictureSet> GetAllPictureSets();


        /// <summary>
        /// Returns the package file of a picture set, identified by its 
        /// internal id.
        /// </summary>
        /// <param name="pictureId"></param>
        /// <returns></returns>
        PictureSet GetPictureSet(int pictureId);


        /// <summary>
        /// Returns the updated version of a picture set. Useful when a global picture set has changed in the database while the user has not yet synchronized.
        /// </summary>
        /// <param name="pictureSet"></param>
        /// <returns></returns>
        PictureSet GetUpdatedEntity(PictureSet pictureSet);



        /// <summary>
        /// Updates the picture set in the database.
        /// </summary>
        /// <param name="pictureSet"></param>
        void UpdatePictureSet(PictureSet pictureSet);
    }
}
