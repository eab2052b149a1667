/*
 * Holds one validation message for each project field (name, region, country, location and power
 * grid), so a project form can show an error beside each input. Every setter first stores the
 * message and then raises a change notification for its own property through the base class's
 * OnPropertyChanged, even when the same message is assigned again.
 */
namespace BraveVex.ErrorModels
{
    using RENMENO.EvbeZa.Domain.Validation;

    public class ProjectErrorModel : AbstractErrorModel
    {
        private ValidationMessage name;
        
        public ValidationMessage Name
        {
            get { return name; }
            set
            {
                this.name = value;
                // The lambda must name this same property; if it names another one, the wrong
                // binding is notified and this field's error display stays stale.
                this.OnPropertyChanged(() => this.Name);
            }
        }

        private ValidationMessage region;

        public ValidationMessage Region
        {
            get { return region; }
            set
            {
                this.region = value;
                this.OnPropertyChanged(() => this.Region);
            }
        }

        private ValidationMessage country;

        public ValidationMessage Country
        {
            get { return country; }
            set
            {
                this.country = value;
                this.OnPropertyChanged(() => this.Country);
            }
        }

        private ValidationMessage location;

        public ValidationMessage Location
        {
            get { return location; }
            set
            {
                this.location = value;
                this.OnPropertyChanged(() => this.Location);
            }
        }

        private ValidationMessage powerGrid;

        public ValidationMessage PowerGrid
        {
            get { return powerGrid; }
            set
            {
                this.powerGrid = value;
                this.OnPropertyChanged(() => this.PowerGrid);
            }
        }
    }
}
