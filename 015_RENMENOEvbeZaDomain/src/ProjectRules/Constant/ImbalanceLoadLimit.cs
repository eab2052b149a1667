/*
 * Sets the project's maximum imbalance load to the constant given in the constructor and marks the
 * limit as demanded. On reset, the limit falls back to the imbalance load of the project's
 * location, or to 0 when there is no location. The demand flag is true only when that fallback is
 * non-zero.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Infrastructure;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Constant
{
  public class ImbalanceLoadLimit : AbstractRule
  {
    private double maxImbalanceLoad;

    public ImbalanceLoadLimit(double maxImbalanceLoad)
    {
      this.maxImbalanceLoad = maxImbalanceLoad;
    }

    protected override void ApplyInternal(Project project, IList<GlobalDomainEvents> eventQueue)
    {
      // The constant and the flag are written only when IsActive is false.
      if (!IsActive)
      {
        ChangeEmitter.Add<Project, double?>(
          project, 
          x => x.MaxImbalanceLoad,
          maxImbalanceLoad);

        ChangeEmitter.Add<Project, bool>(
          project,
          x => x.DemandsMaxImbalanceLoad,
          true);
      }
    }

    protected override void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
    {
      // Stays 0 when the project has no location.
      double imbalanceLoadLimit = 0.0;

      if (onProject.Location != null)
      {
        imbalanceLoadLimit = onProject.Location.ImbalanceLoad;
      }

      ChangeEmitter.Add<Project, double?>(
            onProject,
            x => x.MaxImbalanceLoad,
            imbalanceLoadLimit);

      // Example: a location value of 10 gives limit 10 with the flag true. A missing location
      // gives 0 with the flag false.
      if (imbalanceLoadLimit == 0)
      {
        ChangeEmitter.Add<Project, bool>(
            onProject,
            x => x.DemandsMaxImbalanceLoad,
            false);
      }
      else
      {
        ChangeEmitter.Add<Project, bool>(
            onProject,
            x => x.DemandsMaxImbalanceLoad,
            true);
      }
      
    }
  }
}
