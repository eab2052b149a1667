/*
 * Base for the repositories: holds the factory used to reach other repositories and the typed data
 * access object that subclasses call through.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public abstract class AbstractRepository<TDataAccess>
    {
        protected IRepositoryFactory Factory { get; set; }

        /// <summary>
        /// The public setter lets the data access object be replaced after construction, but only
        /// subclasses read it.
        /// </summary>
        public TDataAccess DataAccess { protected get; set; }

        public AbstractRepository(IRepositoryFactory factory, TDataAccess dataAccess)
        {
            Factory = factory;
            DataAccess = dataAccess;
        }

        protected PictureSet LoadPictureSet(int pictureId)
        {
            PictureSet result = null;

            // Returns null when the factory has no picture set repository.
            if (Factory.Exists<IPictureSetRepository>())
            {
                var pictureSetRepository = Factory.Get<IPictureSetRepository>();

                result = pictureSetRepository.GetPictureSet(pictureId);
            }

            return result;
        }
    }
}
