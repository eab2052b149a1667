/*
 * Derives a project's internal grid voltage from its power grid: the grid's string voltage, or the
 * project's medium grid voltage when the grid is medium voltage. The value is computed into a
 * private field, written back through ChangeEmitter, and set back to null when invalidated.
 */
#region Using

using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

#endregion

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class InternalGridVoltage : AbstractProjectModule
    {
        /// <summary>
        /// Holds the value from CalculateResultSet until ApplyResultInternal writes it, so those
        /// two must run in that order.
        /// </summary>
        private double result;

        public InternalGridVoltage(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            :base(project, resources, repository)
        {
            // Registers the two inputs whose change invalidates the stored voltage.
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.PowerGrid);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.MediumGridVoltage);
        }

        public override void CalculateResultSet()
        {
            if (!Project.PowerGrid.IsMediumVoltage)
                result = Project.PowerGrid.StringVoltage;
             else
                result = Project.MediumGridVoltage;
        }

        public override bool IsSourceSetValid()
        {
            // CalculateResultSet reads PowerGrid's members, so it needs PowerGrid to be non-null,
            // which this reports.
            return (Project.PowerGrid != null);
        }

        protected override bool RequiresCalculationInternal()
        {
            // Calculation is wanted only while the stored voltage is null; an existing value is
            // left as it is.
            return !Project.InternalGridVoltage.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project, x => x.InternalGridVoltage, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project, x => x.InternalGridVoltage);
            ChangeEmitter.Flush();
        }
    }
}
