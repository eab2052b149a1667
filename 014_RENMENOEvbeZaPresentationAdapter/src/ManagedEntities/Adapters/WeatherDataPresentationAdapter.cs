/*
 * Exposes a weather data record's fields as bindable properties, each setter storing its value and
 * then raising a change notification for that property through the base class. Longitude and
 * Latitude also get measured-value containers, which are built and registered with
 * MeasuredValuesManager in the initialization hook, so those two values are tied to containers as
 * well as kept as plain doubles.
 */
using System;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters {
    public class WeatherDataPresentationAdapter : AbstractSingleEntityPresentationAdapter<WeatherDataPresentationAdapter> {

        private Guid id;
        public Guid ID {
            get { return id; }
            // The setter does not compare with the old value, so assigning the same ID again still
            // raises a notification; every property below keeps this store-then-notify order, so
            // listeners that read the property see the new value.
            set {
                id = value;
                OnPropertyChanged(() => ID);
            }
        }

        private string reference;
        public string Reference {
            get { return reference; }
            set {
                reference = value;
                OnPropertyChanged(() => Reference);
            }
        }

        private string description;
        public string Description {
            get { return description; }
            set {
                description = value;
                OnPropertyChanged(() => Description);
            }
        }

        private double longitude;
        public double Longitude {
            get { return longitude; }
            set {
                longitude = value;
                OnPropertyChanged(() => Longitude);
            }
        }

        /// <summary>
        /// Null until AdditionalInitialization runs; the private setter means only this class
        /// replaces the container, and the registration there links it to the Longitude property.
        /// </summary>
        public LongitudeValueContainer LongitudeMeasuredValue {
            get; private set;
        }

        private double longitudeAdjust;
        /// <summary>
        /// A plain value with no container of its own; unlike Longitude, it is not registered with
        /// MeasuredValuesManager.
        /// </summary>
        public double LongitudeAdust {
            get { return longitudeAdjust; }
            set {
                longitudeAdjust = value;
                OnPropertyChanged(() => LongitudeAdust);
            }
        }

        private double latitude;
        public double Latitude {
            get { return latitude; }
            set {
                latitude = value;
                OnPropertyChanged(() => Latitude);
            }
        }

        public LatitudeValueContainer LatitudeMeasuredValue {
            get; private set;
        }

        private double timeZone;
        public double TimeZone {
            get { return timeZone; }
            set {
                timeZone = value;
                OnPropertyChanged(() => TimeZone);
            }
        }

        private string sourceFile;
        public string SourceFile {
            get { return sourceFile; }
            set {
                sourceFile = value;
                OnPropertyChanged(() => SourceFile);
            }
        }

        private WeatherDataFormat sourceFormat;
        public WeatherDataFormat SourceFormat {
            get { return sourceFormat; }
            set {
                sourceFormat = value;
                OnPropertyChanged(() => SourceFormat);
            }
        }

        private int resolution;
        public int Resolution {
            get { return resolution; }
            set {
                resolution = value;
                OnPropertyChanged(() => Resolution);
            }
        }

        private double scaleFactor;
        public double ScaleFactor {
            get { return scaleFactor; }
            set {
                scaleFactor = value;
                OnPropertyChanged(() => ScaleFactor);
            }
        }

        private double timeAdjust;
        public double TimeAdjust {
            get { return timeAdjust; }
            set {
                timeAdjust = value;
                OnPropertyChanged(() => TimeAdjust);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create adapters; all three arguments are
        /// passed to the base unchanged.
        /// </summary>
        internal WeatherDataPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction>  releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory) {
        }

        protected override void AdditionalInitialization() {            
            // The format "#0.00" always shows at least one integer digit and two decimals, so
            // 7.456 displays as 7.46 and 0.5 as 0.50.
            LongitudeMeasuredValue = new LongitudeValueContainer() {
                FormatString = "#0.00"
            };
            // The expression names the Longitude property that is paired with this container; the
            // container is assigned just above, so it exists before it is registered.
            MeasuredValuesManager.RegisterMeasuredValue(x => x.Longitude, LongitudeMeasuredValue);

            LatitudeMeasuredValue = new LatitudeValueContainer() {
                FormatString = "#0.00"
            };
            MeasuredValuesManager.RegisterMeasuredValue(x => x.Latitude, LatitudeMeasuredValue);            
        }
    }
}
