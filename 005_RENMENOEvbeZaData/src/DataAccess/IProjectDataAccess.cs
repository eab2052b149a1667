/*
 * Declares reading a whole Project from a file path and writing one to a path.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IProjectDataAccess : IDataAccess
  {
    Project LoadProject(String path);

    void SaveProject(Project project, String path);
  }
}
