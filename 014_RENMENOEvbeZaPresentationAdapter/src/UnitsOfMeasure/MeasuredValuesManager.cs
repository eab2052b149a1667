namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    using EvbeZa.Common;
    using EvbeZa.Domain.Settings;
    using EvbeZa.Common.UnitsOfMeasure;
    using EvbeZa.Domain;

    using Tuple3 = System.Tuple<IMeasuredValueContainer, System.Reflection.PropertyInfo, EvbeZa.Common.UnitsOfMeasure.IUnitOfMeasure, System.Tuple<EvbeZa.Common.UnitsOfMeasure.IUnitOfMeasure, EvbeZa.Common.UnitsOfMeasure.IUnitOfMeasure>>;

    /// <summary>
    ///     Binds up to weak-referenced class
    ///     to IMeasuredValueContainers
    /// </summary>
    public class MeasuredValuesManager<T> : IDisposable,
                                            IMeasuredValuesManager
        where T : INotifyPropertyChanged
    {
        private WeakReference source;
        private Dictionary<string, Tuple3> measuredValueContainers;
        private IEventModel eventModel;
        private bool settingValueFromDomainValue;
        private string settingValueFromDisplayValue;
        private bool connectedToEntity;

        /// <summary>
        /// Defines a function that retrieves default units
        /// for a dimension of the current users settings
        /// </summary>
        private Func<UnitOfMeasureDimension, IUnitOfMeasure> retrieveDefaultSettings { get; set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="source">
        ///     source class for the bindings
        /// </param>
        public MeasuredValuesManager(T source, bool connectToEntity)
        {
            this.measuredValueContainers = new Dictionary<string, Tuple3>();
            // A weak reference means the manager does not keep the source alive. The subscription
            // below makes the source reference the manager, not the other way round.
            this.source = new WeakReference(source);
            this.connectedToEntity = connectToEntity;

            // Without this subscription, source changes never reach the containers on their own.
            // SynchronizeAllWithSource has to be called to refresh them.
            if (this.connectedToEntity)
            {
                source.PropertyChanged += this.OnSourcePropertyChanged;
            }
        }

        public MeasuredValuesManager(T source)
            : this(source, true)
        {
        }

        public void Connect(IGuiBusinessFacade guiBusinessFacade, Func<UserSettings> funGetUserSettings)
        {
            this.eventModel = guiBusinessFacade.EventModel;
            
            this.eventModel.GlobalUnitOfMeasureChanged += this.OnEventModelGlobalUnitOfMeasureChanged;
            this.eventModel.GlobalUnitOfMeasureSystemChanged += this.OnEventGlobalUnitOfMeasureSystemChanged;

            // Only temperature yields a default unit. Every other dimension returns None, which is
            // why the result is checked before applying it.
            var tmpunit = GetCurrentDefaultUnitForDimension(UnitOfMeasureDimension.Temperature, funGetUserSettings());
            // The settings delegate is invoked a second time here rather than reusing the earlier
            // result.
            var tmpsys = funGetUserSettings().LinearMeasurementSystem;

            if (tmpunit != UnitOfMeasure.None)
            {
                this.ChangeGlobalUnitOfMeasure(tmpunit);
            }
            // Unknown means no system preference is stored, so the containers keep their current
            // units.
            if (tmpsys != UnitOfMeasureSystem.None)
            {
                this.ChangeUnitOfMeasureSystem(tmpsys);
            }
        }

        private void OnEventModelGlobalUnitOfMeasureChanged(IUnitOfMeasure newUnitOfMeasure)
        {
            this.ChangeGlobalUnitOfMeasure(newUnitOfMeasure);
        }

        private void OnEventGlobalUnitOfMeasureSystemChanged(UnitOfMeasureSystem newSystem)
        {
            this.ChangeUnitOfMeasureSystem(newSystem);
        }

        private IUnitOfMeasure GetCurrentDefaultUnitForDimension(UnitOfMeasureDimension dim, UserSettings userSettings)
        {
            if (dim == UnitOfMeasureDimension.Temperature)
            {
                switch (userSettings.TemperatureScale)
                {
                    case Contracts.Types.TemperatureScale.Celsius:
                        {
                            return UnitOfMeasure.DegreesCentigrades;
                        }
                    // Any scale other than centigrade, including unrecognised ones, falls back to
                    // Fahrenheit.
                    case Contracts.Types.TemperatureScale.Fahrenheit:
                    default:
                        {
                            return UnitOfMeasure.DegreesFahrenheit;
                        }
                }
            }
            return UnitOfMeasure.None;
        }

        /// <summary>
        ///     Registers a measured value containers with an lamda used to retrieve the value
        /// </summary>
        /// <param name="propertySelector">
        ///     Selector for the domain value source
        ///     Must point to a property of the source type
        ///     and needs to have the same name as the measured value container.
        ///     E.g. for TubeLines -> Renderlength: ( mi => mi.Renderlength )
        /// </param>
        /// <param name="measuredValueContainer">
        ///     The measured value container, that is the target of the binding
        /// </param>
        public void RegisterMeasuredValue<TValue>(
            Expression<Func<T, TValue>> propertySelector,
            IMeasuredValueContainer measuredValueContainer)
        {
            // None as transmit unit, and as both system units, leaves this container out of
            // measurement-system switching.
            this.RegisterMeasuredValue(propertySelector, measuredValueContainer, UnitOfMeasure.None);
        }

        /// <summary>
        ///     Registers a measured value containers with an lamda used to retrieve the value
        /// </summary>
        /// <param name="propertySelector">
        ///     Selector for the domain value source
        ///     Must point to a property of the source type
        ///     and needs to have the same name as the measured value container.
        ///     E.g. for TubeLines -> Renderlength: ( mi => mi.Renderlength )
        /// </param>
        /// <param name="measuredValueContainer">
        ///     The measured value container, that is the target of the binding
        /// </param>
        /// <param name="transmitOverride">
        ///     This override is only used, when the underlying BaseValue is set directly
        ///     In that case this UoM is used, to transmit the value upwards.
        ///     Use this e.g. for converted BaseValues, like Count
        /// </param>
        public void RegisterMeasuredValue<TValue>(
            Expression<Func<T, TValue>> propertySelector,
            IMeasuredValueContainer measuredValueContainer,
            IUnitOfMeasure transmitOverride)
        {
            // Passing None for both system units means ChangeUnitOfMeasureSystem will skip this
            // container.
            this.RegisterMeasuredValue(propertySelector, measuredValueContainer, transmitOverride, UnitOfMeasure.None, UnitOfMeasure.None);
        }

        /// <summary>
        ///     Registers a measured value containers with an lamda used to retrieve the value
        /// </summary>
        /// <param name="propertySelector">
        ///     Selector for the domain value source
        ///     Must point to a property of the source type
        ///     and needs to have the same name as the measured value container.
        ///     E.g. for TubeLines -> Renderlength: ( mi => mi.Renderlength )
        /// </param>
        /// <param name="measuredValueContainer">
        ///     The measured value container, that is the target of the binding
        /// </param>
        /// <param name="transmitOverride">
        ///     This override is only used, when the underlying BaseValue is set directly
        ///     In that case this UoM is used, to transmit the value upwards.
        ///     Use this e.g. for converted BaseValues, like Count
        /// </param>
        /// <param name="siUnit">
        ///     Defines the siUnit that will be used, if we change between languages
        ///     and this measuredValueContainer is set to use UnitOfMeasureSystem.SI
        /// </param>
        /// <param name="angloAmericanUnit">
        ///     Defines the angloAmericanUnit that will be used, if we change between languages
        ///     and this measuredValueContainer is set to use UnitOfMeasureSystem.AngloAmerican
        /// </param>
        public void RegisterMeasuredValue<TValue>(Expression<Func<T, TValue>> propertySelector, IMeasuredValueContainer measuredValueContainer, IUnitOfMeasure transmitOverride, IUnitOfMeasure siUnit, IUnitOfMeasure angloAmericanUnit)
        {
            var memberExp = propertySelector.Body as MemberExpression;
            var memberName = memberExp.Member.Name;
            var propertyInfo = (propertySelector.Body as MemberExpression).Member as PropertyInfo;

            // The key is the selected member's name, which must equal the name raised in the
            // source's PropertyChanged. Dictionary.Add throws if the same property is registered
            // twice.
            this.measuredValueContainers.Add(memberName, Tuple.Create(measuredValueContainer, propertyInfo, transmitOverride, Tuple.Create(siUnit, angloAmericanUnit)));

            measuredValueContainer.PropertyChanged += this.OnMeasuredValueContainerPropertyChanged;

        }

        /// <summary>
        ///     Called when the value of the measured value container is changed from outside
        /// </summary>
        private void OnMeasuredValueContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.settingValueFromDomainValue && e.PropertyName == "Value")
            {
                // retrieve the measured value container and the info, containing the info about the binding
                // If we can not write to the measured value container, don't propagate it's value to the source value.
                var measuredValueContainer = (IMeasuredValueContainer)sender;
                if (measuredValueContainer.IsReadOnly) return;

                // Single requires each container to be registered exactly once. A container
                // registered under two property names makes this throw.
                var info = this.measuredValueContainers.Values.Single(x => x.Item1 == measuredValueContainer);

                // retrieve the UoM transmitted value and use the measure settable overwrite value instead
                var transmitOverride = info.Item3;
                
                // retrieve the basis value of the measured value container
                var val = ((IMeasuredValueContainer)sender).GetBaseValue();

                // convert the property value to the transmitOverride on-the-fly
                if (val != null)
                {
                    // When the container shows a unit from another measurement system than the
                    // transmit unit, the base value is first moved into the transmit unit's
                    // system. Only then is it converted down with FromBaseUnit. A null base value
                    // skips both steps and is written to the property as null.
                    if (measuredValueContainer.UnitOfMeasure.System != transmitOverride.System)
                    {
                        val = UnitOfMeasure.TransformBaseUnit(transmitOverride, val.Value);
                    }
                    val = transmitOverride.FromBaseUnit(val.Value);
                }

                // convert the value back into the underlying domain value
                var destSrc = this.source.Target;
                // The source is only weakly held. If it has been collected, the edited value is
                // dropped without error.
                if (destSrc != null)
                {
                    this.settingValueFromDisplayValue = info.Item2.Name;
                    info.Item2.SetValue(destSrc, val, null);
                    this.settingValueFromDisplayValue = null;
                }
            }
        }

        /// <summary>
        ///     Called, when the property value of the source class is changed
        /// </summary>
        public void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the property currently being written from the display side is ignored. Without
            // this, the source's echo of that write would be pushed back into the container and
            // replace the value just typed. Other properties changed as a side effect still flow
            // back normally.
            if (this.settingValueFromDisplayValue != e.PropertyName)
            {
                if (this.measuredValueContainers.ContainsKey(e.PropertyName))
                {
                    this.ApplyValueFromSource(e.PropertyName);
                }
            }
        }

        private void ApplyValueFromSource(string propertyName)
        {
            // set the setValueFromDomainValue flag, since we are setting the value from a domain value.
            // In case we don't set the value will be written back, but rounded.
            this.settingValueFromDomainValue = true;

            var info = this.measuredValueContainers[propertyName];
            // retrieve container and binding info from the measuredValueContainer internally registered
            var destMeasuredValueContainer = info.Item1;
            var accessor = info.Item2;
            // retrieve the source class of the UI Control
            var sourceClass = this.source.Target;

            // Retrieve the property value
            var val = sourceClass != null ? accessor.GetValue(sourceClass, null) : null;

            // Transmit the base unit and put it into the measured value container
            double? baseVal = null;
            if (val != null)
            {
                baseVal = info.Item3.ToBaseUnit(Convert.ToDouble(val));
            }
            destMeasuredValueContainer.SetValueFromBaseUnit(baseVal);

            this.settingValueFromDomainValue = false;
        }

        /// <summary>
        ///     Changes the global unit of measure to the specified on
        /// </summary>
        public void ChangeGlobalUnitOfMeasure(IUnitOfMeasure newUnitOfMeasure)
        {
            // Only containers whose dimension matches the new unit are switched. For example, a
            // temperature unit leaves length containers untouched.
            this.measuredValueContainers.Values
                .Select(x => x.Item1)
                .Where(x => x.Dimension == newUnitOfMeasure.Dimension).Iter(x =>
                    {
                        x.UnitOfMeasure = newUnitOfMeasure;
                    });
        }

        /// <summary>
        ///     Changes the UnitOfMeasureSystem
        /// </summary>
        public void ChangeUnitOfMeasureSystem(UnitOfMeasureSystem system)
        {
            this.measuredValueContainers.Values
                .Select(x => new { UnitOfMeasureContainer = x.Item1, CurrentSystem = x.Item1.UnitOfMeasure.System, SI = x.Item4.Item1, AE = x.Item4.Item2 })
                .Where(x => x.SI != UnitOfMeasure.None && x.AE != UnitOfMeasure.None)
                .Where(x => x.CurrentSystem != UnitOfMeasureSystem.None && x.CurrentSystem != system)
                .Iter(x =>
                    {
                        if (system == UnitOfMeasureSystem.AngloAmerican) {
                            x.UnitOfMeasureContainer.UnitOfMeasure = x.AE;
                        } else if (system == UnitOfMeasureSystem.SI) {
                            x.UnitOfMeasureContainer.UnitOfMeasure = x.SI;
                        } else {
                            // Any target system other than SI or AngloAmerican throws. It does so
                            // only if at least one container passed the filters above.
                            throw new Exception("UnitOfMeeasureSystem could not be changed");
                        }
                    });
        }

        /// <summary>
        /// Can be used, when missing the PropertyChanged event of INotifyPropertyChanged.
        /// </summary>
        public void SynchronizeAllWithSource()
        {
            // Pushes every registered property from the source into its container, each under the
            // domain-value guard.
            this.measuredValueContainers.Keys.Iter(x => this.ApplyValueFromSource(x));
        }

        /// <summary>
        /// Explixit Disposing of the instance
        /// </summary>
        public void Dispose() 
        {
            // The source handler was only attached when connected to the entity, so it is only
            // detached in that case.
            if (this.connectedToEntity)
            {
                var sourceTarget = this.source.Target as INotifyPropertyChanged;
                // If the source has already been collected, there is no subscription left to
                // remove.
                if (sourceTarget != null)
                {
                    sourceTarget.PropertyChanged -= this.OnSourcePropertyChanged;
                }
            }

            this.measuredValueContainers.Values.Select(mvc => mvc.Item1).Iter(mvc => mvc.PropertyChanged -= this.OnMeasuredValueContainerPropertyChanged);

            // These handlers were attached in Connect. Dispose reads eventModel, so Connect must
            // have run before this point.
            this.eventModel.GlobalUnitOfMeasureChanged -= this.OnEventModelGlobalUnitOfMeasureChanged;
            this.eventModel.GlobalUnitOfMeasureSystemChanged -= this.OnEventGlobalUnitOfMeasureSystemChanged;
        }
    }
}
