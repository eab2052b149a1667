/*
 * Holds one validation message for each field of a weather data record: description, reference,
 * longitude, latitude, time zone, source file, source format, year, DeltaTime and LongitudeAdust.
 * Each property follows the same pattern. It stores the message and then raises a change
 * notification for itself through the base class, so a bound error display refreshes whenever a
 * validator assigns a message, even an identical one.
 */
namespace BraveVex.ErrorModels
{
    using System.ComponentModel;
    using RENMENO.EvbeZa.Domain.Validation;

    public class WeatherDataErrorModel : AbstractErrorModel
    {
        private ValidationMessage description;
        
        public ValidationMessage Description
        {
            get { return description; }
            set
            {
                this.description = value;
                // The field is assigned before the notification is raised, so a handler that reads
                // Description during the event already sees the new message.
                this.OnPropertyChanged(() => this.Description);
            }
        }

        private ValidationMessage reference;

        public ValidationMessage Reference
        {
            get { return reference; }
            set
            {
                this.reference = value;
                this.OnPropertyChanged(() => this.Reference);
            }
        }

        private ValidationMessage longitude;

        public ValidationMessage Longitude
        {
            get { return longitude; }
            set
            {
                this.longitude = value;
                // Longitude and Latitude carry separate messages, so an error on one coordinate
                // leaves the other field's display unchanged.
                this.OnPropertyChanged(() => this.Longitude);
            }
        }

        private ValidationMessage latitude;

        public ValidationMessage Latitude
        {
            get { return latitude; }
            set
            {
                this.latitude = value;
                this.OnPropertyChanged(() => this.Latitude);
            }
        }

        private ValidationMessage timeZone;

        public ValidationMessage TimeZone
        {
            get { return timeZone; }
            set
            {
                this.timeZone = value;
                this.OnPropertyChanged(() => this.TimeZone);
            }
        }

        private ValidationMessage sourceFile;

        public ValidationMessage SourceFile
        {
            get { return sourceFile; }
            set
            {
                this.sourceFile = value;
                this.OnPropertyChanged(() => this.SourceFile);
            }
        }

        private ValidationMessage sourceFormat;

        public ValidationMessage SourceFormat
        {
            get { return sourceFormat; }
            set
            {
                this.sourceFormat = value;
                this.OnPropertyChanged(() => this.SourceFormat);
            }
        }

        private ValidationMessage year;

        public ValidationMessage Year
        {
            get { return year; }
            set
            {
                this.year = value;
                this.OnPropertyChanged(() => this.Year);
            }
        }

        private ValidationMessage deltaTime;

        public ValidationMessage DeltaTime
        {
            get { return deltaTime; }
            set
            {
                this.deltaTime = value;
                // Each lambda must name its own property; a block copied without updating the
                // lambda would notify the wrong binding.
                this.OnPropertyChanged(() => this.DeltaTime);
            }
        }

        private ValidationMessage longitudeAdust;

        public ValidationMessage LongitudeAdust
        {
            get { return longitudeAdust; }
            set
            {
                this.longitudeAdust = value;
                // Assigning null is announced like any other value, so a bound display can clear
                // its error.
                this.OnPropertyChanged(() => this.LongitudeAdust);
            }
        }
    }
}
