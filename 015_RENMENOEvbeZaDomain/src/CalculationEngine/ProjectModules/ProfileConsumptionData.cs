/*
 * Loads the consumption data for a project's load profile through the resource provider, looked up
 * by the profile's ConsumptionDataGuid. The data is stored on the project, and its TotalEnergy is
 * copied onto the load profile as ProfileEnergy. A change of load profile invalidates the data.
 * Invalidation clears only the project's ConsumptionData and leaves ProfileEnergy unchanged.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class ProfileConsumptionData : AbstractProjectModule
    {

        /// <summary>
        /// The data returned by the resource provider, held until ApplyResultInternal writes it
        /// out.
        /// </summary>
        private ConsumptionData result;

        public ProfileConsumptionData(Project project, 
            ICalculationResourceProvider resources, IManagedEntityRepository repository) 
            : base (project, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.LoadProfile);
        }

        public override void CalculateResultSet()
        {
            // Called only after IsSourceSetValid has confirmed that LoadProfile is non-null, so
            // reading its GUID is safe.
            result = Resources.GetConsumptionData(Project.LoadProfile.ConsumptionDataGuid);
        }

        public override bool IsSourceSetValid()
        {
            return Project.LoadProfile != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Only ConsumptionData is tested; a missing ProfileEnergy alone does not trigger a
            // reload.
            return Project.ConsumptionData == null;
        }

        protected override void ApplyResultInternal()
        {
            this.ChangeEmitter.Add(Project, x => x.ConsumptionData, result);
            // This write goes to the load profile object rather than the project, and it is
            // flushed in the same batch.
            this.ChangeEmitter.Add(Project.LoadProfile, x => x.ProfileEnergy, result.TotalEnergy);
            this.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project, x => x.ConsumptionData);
            ChangeEmitter.Flush();
        }
    }
}
