/*
 * Loads and saves a whole project at the given path by passing straight through to the project
 * data access object, with no processing of its own.
 */
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    internal class ProjectRepository : AbstractRepository<IProjectDataAccess>, IProjectRepository
    {
        public ProjectRepository(IRepositoryFactory factory, IProjectDataAccess dataAccess)
            : base(factory, dataAccess)
        {
        }

        public Project LoadProject(string path)
        {
            return DataAccess.LoadProject(path);
        }

        public void SaveProject(Project project, string path)
        {
            DataAccess.SaveProject(project, path);
        }
    }
}
