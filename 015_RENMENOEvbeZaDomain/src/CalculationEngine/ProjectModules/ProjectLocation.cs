/*
 * Looks up weather data for the project's location through the resource provider and stores it in
 * the project's LocationWeatherData. A change of Project.Location invalidates the module, which
 * emits null for the stored weather data. A new calculation is required only while that value is
 * null, and the source set counts as valid only when a location is set.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    using ManagedEntities;
    using ProjectEntities;
    using ProjectManager;

    /// <summary>
    /// Determines the weather data of the project location, which is obtained from the resource provider
    /// at calculation time.
    /// </summary>
    internal class ProjectLocation : AbstractProjectModule
    {
        private WeatherData result;
        
        public ProjectLocation(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject<Project>(this.Project)
                      .ChangesItsProperty(x => x.Location);
        }

        public override void CalculateResultSet()
        {
            Location location = Project.Location;
            // The result stays in the field until ApplyResultInternal writes it to the project.
            result = Resources.GetWeatherData(location);
        }

        public override bool IsSourceSetValid()
        {
            return Project.Location != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            return Project.LocationWeatherData == null;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Emit<Project, WeatherData>(Project, x => x.LocationWeatherData, result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull<Project, WeatherData>(Project, x => x.LocationWeatherData);
        }
    }
}
