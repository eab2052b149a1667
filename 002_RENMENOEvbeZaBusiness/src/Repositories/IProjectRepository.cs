using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Permits access to projects on the hard drive.
    /// </summary>
    public interface IProjectRepository
    {
        /// <summary>
        /// Saves a project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="path">The path.</param>
        void SaveProject(Project project, string path);


        /// <summary>
        /// Loads a project.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        Project LoadProject(string path);
    }
}
