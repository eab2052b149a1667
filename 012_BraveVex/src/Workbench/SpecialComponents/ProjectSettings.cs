namespace BraveVex.Workbench.SpecialComponents
{
    using System.Collections.Generic;
    using System.Linq;
    using Dialogs;
    using ErrorModels;
    using RENMENO.EvbeZa.PresentationAdapter;
    using System;
    using Commands;
    using RENMENO.EvbeZa.Domain;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Common.UnitsOfMeasure;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Validation;
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
    using RENMENO.EvbeZa.WpfCommon.Commands;

    /// <summary>
    /// Model that contains all editable data of the project settings (location, temperatures, power grid)
    /// </summary>
    public class ProjectSettings : WorkbenchModel<ProjectPresentationAdapter>
    {
        /// <summary>
        /// Set true while the temperature is refreshing to avoid cycles.
        /// </summary>
        private bool _isRefreshingTemperaturesFromProject = false;

        /// <summary>
        /// Set true while the temperature is refreshing to avoid cycles.
        /// </summary>
        private bool _isRefreshingTemperaturesFromModel = false;

        /// <summary>
        /// Flag indicating a refreshing triggered internally (avoids going into cycle).
        /// </summary>
        private bool _isRefreshingInternal;

        /// <summary>
        ///  The temperature fields that contain a TemperatureValueContainer but can be directly written (not a read-only-control text box).
        /// </summary>
        private IList<string> _writeableTemperatureContainers =
            new[] { "TempLocMin",
                    "TempLocMax",
                    "TempLocDesign",
                    "TempCellMin",
                    "TempCellMax",
                    "TempCellDesign" }.ToList();

        /// <summary>
        /// The temperature fields to load the current temperature value and format and that are in a read-only text box on a certain GUI screen.
        /// </summary>
        private IList<string> _readonlyTemperatureContainers =
            new[] { "TempLocMinTextBoxMinimum",
                    "TempLocMinTextBoxMaximum",
                    "TempLocMaxTextBoxMaximum",
                    "TempCellMinTextBoxMinimum",
                    "TempCellMinTextBoxMaximum",
                    "TempCellMaxTextBoxMaximum" }.ToList();

        /// <summary>
        /// Temperature container dictionary, stores the temperature container objects by a name.
        /// </summary>
        private Dictionary<string, TemperatureValueContainer> _temperatureContainers =
            new Dictionary<string, TemperatureValueContainer>();

        /// <summary>
        /// Flag indicating whether it is allowed to adjust the input ui controls of the temperatures, parameters and limits.
        /// Avoids the creation of unvalid states.
        /// </summary>
        private bool allowTemperatureAdjustment = true;

        /// <summary>
        /// Initializes a new settings model, incl. the temperature container instances.
        /// </summary>
        /// <param name="model">Project Adapter for which to model the <see cref="ProjectSettings"/>.</param>
        /// <param name="parent">The parent of this model.</param>
        public ProjectSettings(ProjectPresentationAdapter model, IWorkbenchModel parent)
            : base(model, parent)
        {
            // The lists and containers must exist before InitializeModel, because every step of it
            // reads or fills them.
            this.Regions = new NotifyingArrayList<RegionPresentationAdapter>();
            this.Countries = new NotifyingArrayList<CountryPresentationAdapter>();
            this.Locations = new NotifyingArrayList<LocationPresentationAdapter>();

            // Initialize writeable temperature value containers.
            foreach (var name in _writeableTemperatureContainers)
            {
                _temperatureContainers[name] = new TemperatureValueContainer(false);
            }

            // Initialize read-only temperature value containers.
            foreach (var name in _readonlyTemperatureContainers)
            {
                _temperatureContainers[name] = new TemperatureValueContainer(true);
            }

            this.PowerGrids = new NotifyingArrayList<PowerGridPresentationWrapper>();

            // The event subscriptions come after initialization, so no external change arrives
            // while the model is half built.
            InitializeModel();

            BusinessAccess.EventModel.LocationsChanged += OnEventModelLocationsChanged;
            BusinessAccess.EventModel.PowerGridsChanged += OnEventModelPowerGridsChanged;
            BusinessAccess.EventModel.GlobalUnitOfMeasureChanged += OnEventModelUnitOfMeasureChanged;

            this.ErrorModel = new ProjectErrorModel();
            // The error model is created after InitializeModel. OnModelCommitted uses it, so it is
            // the last thing set in the constructor.
            ValidationConverter.Convert(base.Model.Validate(), this.ErrorModel);
        }

        /// <summary>
        /// Gets the regions.
        /// </summary>
        /// <value> The regions. </value>
        public INotifyingList<RegionPresentationAdapter> Regions { get; private set; }

        #region SelectedRegion

        /// <summary>
        /// Backing field for the selected region.
        /// </summary>
        private RegionPresentationAdapter selectedRegion;

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value> The model region. </value>
        public RegionPresentationAdapter SelectedRegion
        {
            get { return this.selectedRegion; }

            set
            {
                // The value is resolved to the instance in Regions by id, so the combo box's
                // SelectedItem matches by reference. A region not in the list makes Single()
                // throw.
                this.selectedRegion = value != null ? this.Regions.Single(x => x.RegionID == value.RegionID) : null;
                OnPropertyChanged(() => this.SelectedRegion);
            }
        }

        #endregion SelectedRegion

        /// <summary>
        /// Gets the countries.
        /// </summary>
        /// <value> The countries. </value>
        public INotifyingList<CountryPresentationAdapter> Countries { get; private set; }

        #region SelectedCountry

        /// <summary>
        /// Backing field for the selected country.
        /// </summary>
        private CountryPresentationAdapter selectedCountry;

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        /// <value> The model country. </value>
        public CountryPresentationAdapter SelectedCountry
        {
            get { return this.selectedCountry; }

            set
            {
                // The value is resolved to the instance in Countries by id. An id not in the list
                // throws.
                this.selectedCountry = value != null ? this.Countries.Single(x => x.CountryID == value.CountryID) : null;
                OnPropertyChanged(() => this.SelectedCountry);
            }
        }

        #endregion SelectedCountry

        /// <summary>
        /// Gets the locations.
        /// </summary>
        /// <value> The locations. </value>
        public INotifyingList<LocationPresentationAdapter> Locations { get; private set; }

        #region SelectedLocation

        /// <summary>
        /// Backing field for the selected location.
        /// </summary>
        private LocationPresentationAdapter selectedLocation;

        /// <summary>
        /// Gets or sets the model location.
        /// </summary>
        /// <value> The model location. </value>
        public LocationPresentationAdapter SelectedLocation
        {
            get { return this.selectedLocation; }

            set
            {
                // The value is resolved to the instance in Locations by id. An id not in the list
                // throws.
                this.selectedLocation = value != null ? this.Locations.Single(x => x.LocationID == value.LocationID) : null;
                OnPropertyChanged(() => this.SelectedLocation);
            }
        }

        #endregion SelectedLocation

        #region AreAdvancedOptionsAvailable

        private bool areAdvancedOptionsAvailable;

        /// <summary>
        /// Gets or sets a value indicating whether are advanced options available.
        /// </summary>
        /// <value> <c>true</c> if advanced options are available; otherwise, <c>false</c> </value>
        public bool AreAdvancedOptionsAvailable
        {
            get { return this.areAdvancedOptionsAvailable; }

            set
            {
                this.areAdvancedOptionsAvailable = value;
                OnPropertyChanged(() => this.AreAdvancedOptionsAvailable);
            }
        }

        #endregion AreAdvancedOptionsAvailable

        /// <summary>
        /// Gets the minimum temperature local.
        /// </summary>
        /// <value> The minimum temperature local. </value>
        public TemperatureValueContainer TempLocMin
        {
            get { return _temperatureContainers["TempLocMin"]; }
        }

        /// <summary>
        /// Gets the maximum temperature local.
        /// </summary>
        /// <value> The maximum temperature local. </value>
        public TemperatureValueContainer TempLocMax
        {
            get { return _temperatureContainers["TempLocMax"]; }
        }

        /// <summary>
        /// Gets the design temperature local.
        /// </summary>
        /// <value> The design temperature local. </value>
        public TemperatureValueContainer TempLocDesign
        {
            get { return _temperatureContainers["TempLocDesign"]; }
        }

        /// <summary>
        /// Gets the minimum temperature cell.
        /// </summary>
        /// <value> The minimum temperature cell. </value>
        public TemperatureValueContainer TempCellMin
        {
            get { return _temperatureContainers["TempCellMin"]; }
        }

        /// <summary>
        /// Gets the maximum temperature cell.
        /// </summary>
        /// <value> The maximum temperature cell. </value>
        public TemperatureValueContainer TempCellMax
        {
            get { return _temperatureContainers["TempCellMax"]; }
        }

        /// <summary>
        /// Gets the design temperature cell.
        /// </summary>
        /// <value> The design temperature cell. </value>
        public TemperatureValueContainer TempCellDesign
        {
            get { return _temperatureContainers["TempCellDesign"]; }
        }

        /// <summary>
        /// Gets the LocMinimumTemperature temperature container, 
        /// used in the location settings screen to display the value in a read-only manner.
        /// </summary>
        public TemperatureValueContainer TempLocMinTextBoxMinimum
        {
            get { return _temperatureContainers["TempLocMinTextBoxMinimum"]; }
        }

        /// <summary>
        /// Gets the LocMinimumTemperature temperature container,
        /// used in the location settings screen to display the value in a read-only manner.
        /// </summary>
        public TemperatureValueContainer TempLocMinTextBoxMaximum
        {
            get { return _temperatureContainers["TempLocMinTextBoxMaximum"]; }
        }

        /// <summary>
        /// Gets the LocMaximumTemperature temperature container,
        /// used in the location settings screen to display the value in a read-only manner.
        /// </summary>
        public TemperatureValueContainer TempLocMaxTextBoxMaximum
        {
            get { return _temperatureContainers["TempLocMaxTextBoxMaximum"]; }
        }

        /// <summary>
        /// Gets the CellMinimumTemperature temperature container,
        /// used in the location settings screen to display the value in a read-only manner.
        /// </summary>
        public TemperatureValueContainer TempCellMinTextBoxMinimum
        {
            get { return _temperatureContainers["TempCellMinTextBoxMinimum"]; }
        }

        /// <summary>
        /// Gets the CellMinimumTemperature temperature container,
        /// used in the location settings screen to display the value in a read-only manner.
        /// </summary>
        public TemperatureValueContainer TempCellMinTextBoxMaximum
        {
            get { return _temperatureContainers["TempCellMinTextBoxMaximum"]; }
        }

        /// <summary>
        /// Gets the CellMaximumTemperature temperature container,
        /// used in the location settings screen to display the value in a read-only manner.
        /// </summary>
        public TemperatureValueContainer TempCellMaxTextBoxMaximum
        {
            get { return _temperatureContainers["TempCellMaxTextBoxMaximum"]; }
        }

        #region AllowTemperatureAdjustment

        /// <summary>
        /// Gets or sets a value indicating whether it is allowed to adjust the input ui controls of the temperatures, parameters and limits. Avoids the creation of unvalid states.
        /// </summary>
        /// <value> <c>true</c> if the method is allowed; otherwise, <c>false</c> . </value>
        public bool AllowTemperatureAdjustment
        {
            get { return this.allowTemperatureAdjustment; }
            set
            {
                this.allowTemperatureAdjustment = value;
                this.OnPropertyChanged(() => this.AllowTemperatureAdjustment);
            }
        }

        #endregion AllowTemperatureAdjustment

        /// <summary>
        /// Gets the model power grids.
        /// </summary>
        /// <value> The power grids. </value>
        public INotifyingList<PowerGridPresentationWrapper> PowerGrids { get; private set; }

        /// <summary>
        /// Gets or sets the model medium voltage power grid.
        /// </summary>
        /// <value> The model medium voltage power grid. </value>
        public PowerGridPresentationAdapter MediumVoltagePowerGrid { get; set; }

        #region IsLowVoltageSelected

        /// <summary>
        ///  The backing field für isLowVoltageSelected
        /// </summary>
        private bool isLowVoltageSelected;

        /// <summary>
        /// Gets or sets a value indicating whether the low voltage grid (&lt;= 1000V) is selected.
        /// </summary>
        /// <value>
        /// true if the low voltage grid is selected; otherwise, false
        /// </value>
        public bool IsLowVoltageSelected
        {
            get { return this.isLowVoltageSelected; }

            set
            {
                this.isLowVoltageSelected = value;
                OnPropertyChanged(() => this.IsLowVoltageSelected);
            }
        }

        #endregion IsLowVoltageSelected

        /// <summary>
        /// Gets a value indicating whether [use advanced power grid filtering].
        /// </summary>
        /// <value> <c>true</c> if advanced filtering is used; otherwise, <c>false</c> . </value>
        public bool UseAdvancedFiltering
        {
            get { return true; }
        }

        #region IsShowAllGridsActive

        /// <summary>
        ///  The backing field für IsShowAllGridsActive.
        /// </summary>
        private bool isShowAllGridsActive;

        /// <summary>
        /// Gets or sets a value indicating whether all grids in power grid dialog are active.
        /// </summary>
        /// 
        /// <value>
        /// A value indicating whether all grids in power grid dialog are active.
        /// </value>
        public bool IsShowAllGridsActive
        {
            get { return this.isShowAllGridsActive; }

            set
            {
                this.isShowAllGridsActive = value;
                OnPropertyChanged(() => this.IsShowAllGridsActive);
            }
        }

        #endregion IsShowAllGridsActive

        #region SelectedPowerGridId

        /// <summary>
        /// The backing field for SelectedPowerGridId.
        /// </summary>
        private int? selectedPowerGridId;

        /// <summary>
        /// Gets or sets the selected power grid id.
        /// </summary>
        /// <value>
        /// The Identifier for the selected power grid.
        /// </value>
        public int? SelectedPowerGridId
        {
            get { return this.selectedPowerGridId; }

            set
            {
                this.selectedPowerGridId = value;
                OnPropertyChanged(() => this.SelectedPowerGridId);
                OnPropertyChanged(() => this.SelectedPowerGrid);
            }
        }

        /// <summary>
        /// Gets or sets the selected power grid.
        /// </summary>
        /// <value> The selected power grid. </value>
        public PowerGridPresentationAdapter SelectedPowerGrid
        {
            get
            {
                // The value is read by id from the current list, so it survives a list rebuild. It
                // is null for a medium voltage grid or an id that is not loaded.
                return
                    (PowerGridPresentationAdapter)this.PowerGrids.FirstOrDefault(x => x.GridID == this.SelectedPowerGridId);
            }

            set { this.SelectedPowerGridId = value == null ? (int?)null : value.GridID; }
        }

        #endregion SelectedPowerGridId

        #region IsMediumVoltageSelected

        /// <summary>
        ///  The backing field for isMediumVoltageSelected.
        /// </summary>
        private bool isMediumVoltageSelected;

        /// <summary>
        /// Gets or sets a value indicating whether the medium voltage grid ( 1000V &lt; 69kV ) is selected.
        /// </summary>
        /// 
        /// <value>
        /// true if the medium voltage grid is selected; otherwise, false.
        /// </value>
        public bool IsMediumVoltageSelected
        {
            get { return this.isMediumVoltageSelected; }

            set
            {
                this.isMediumVoltageSelected = value;
                OnPropertyChanged(() => IsMediumVoltageSelected);
            }
        }

        #endregion IsMediumVoltageSelected

        #region IsConfigureSubprojectButtonVisible

        /// <summary>
        ///  The backing field for IsConfigureSubprojectButtonVisible.
        /// </summary>
        private bool isConfigureSubprojectButtonVisible;

        /// <summary>
        /// Gets or sets a value indicating whether the configure subproject button is visible.
        /// </summary>
        /// 
        /// <value>
        /// true if the configure subproject button is visible; otherwise, false.
        /// </value>
        public bool IsConfigureSubprojectButtonVisible
        {
            get { return this.isConfigureSubprojectButtonVisible; }

            set
            {
                this.isConfigureSubprojectButtonVisible = value;
                OnPropertyChanged(() => this.IsConfigureSubprojectButtonVisible);
            }
        }

        #endregion IsConfigureSubprojectButtonVisible

        /// <summary>
        /// Gets or sets the error model.
        /// </summary>
        /// <value> The error model. </value>
        public ProjectErrorModel ErrorModel { get; set; }

        /// <summary>
        /// Initializes the model.
        /// </summary>
        private void InitializeModel()
        {
            // The order matters: location first, so ShowPreferedPowerGrids can read the country.
            // Grids are loaded before selecting. Temperatures come last, when event handlers are
            // attached.
            SetSelectedLocation();
            SetAdvancedOptions();
            SetTemperatureLimits();

            LoadPowerGrids();
            SetSelectedPowerGrid();

            SetTemperatureScale();
        }

        /// <summary>
        /// Sets the last selected location.
        /// </summary>
        private void SetSelectedLocation()
        {
            // While this flag is set, assigning Selected* does not trigger the cascading reloads
            // in OnPropertyChanged. The flag is reset to false at the end, even when a caller
            // (OnEventModelLocationsChanged) set it first.
            _isRefreshingInternal = true;

            // Clear screen:
            this.LoadRegions();

            // The order matters: region, then countries, then country, then locations, then
            // location. Each setter uses Single() against the list loaded just before it, so the
            // matching entry must already be present or the setter throws.
            if (base.Model.Region != null)
            {
                // Load possible countries and locations:
                this.SelectedRegion = base.Model.Region;
                this.LoadCountries();
            }

            if (base.Model.Country != null)
            {
                this.SelectedCountry = base.Model.Country;
                this.LoadLocations();
            }

            // Preselect the current location:
            if (base.Model.Location != null)
            {
                this.SelectedLocation = base.Model.Location;
            }

            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Sets a value indicating whether are advanced options are visible.
        /// </summary>
        private void SetAdvancedOptions()
        {
            this.AreAdvancedOptionsAvailable = base.Model.IsVDEARN4105Available || base.Model.IsEEG2012Available;
        }

        /// <summary>
        /// Load the regions.
        /// </summary>
        private void LoadRegions()
        {
            this.Regions.Clear();
            var regions = BusinessAccess.LocationFacade.GetUsableRegions();
            regions.Iter(x => this.Regions.Add(x));

            this.SelectedCountry = null;
        }

        /// <summary>
        /// Load the possible countries associated with the selected region.
        /// </summary>
        private void LoadCountries()
        {
            this.Countries.Clear();

            if (this.SelectedRegion != null)
            {
                IList<CountryPresentationAdapter> countries =
                    BusinessAccess.LocationFacade.GetUsableCountries(this.SelectedRegion.RegionID);
                countries.Iter(x => this.Countries.Add(x));
            }

            this.SelectedLocation = null;
        }

        /// <summary>
        /// Load the possible locations associated with the selected country.
        /// </summary>
        private void LoadLocations()
        {
            this.Locations.Clear();

            if (this.SelectedCountry != null)
            {
                IList<LocationPresentationAdapter> locations =
                    BusinessAccess.LocationFacade.GetUsableLocations(this.SelectedCountry.CountryID);
                locations.Iter(x => this.Locations.Add(x));
            }
        }

        /// <summary>
        /// Updates the country and location for the current project.
        /// </summary>
        private void UpdateLocationDataOnProject()
        {
            _isRefreshingInternal = true;

            if (this.SelectedLocation != null && this.SelectedCountry != null && this.SelectedRegion != null)
            {
                // The user is offered this site as their stored default location only when no
                // default exists yet. The decision callback runs the save only on confirmation.
                if (!BusinessAccess.UserSettingsFacade.HasLocation())
                {
                    BusinessAccess.MessageDispatcher.TriggerUserDecision(
                        "FehlerTxt64",
                        () => BusinessAccess.UserSettingsFacade.SetLocation(this.SelectedLocation.LocationID));
                }

                bool applyOrientationProposal = false;

                // The user is asked whether to apply an orientation proposal only if at least one
                // generator is already configured. Otherwise false is passed on.
                if (base.Model.Subprojects.Any(s => s.Generators.Any(g => g.IsConfigured)))
                {
                    BusinessAccess.MessageDispatcher.TriggerUserDecision(
                        "FehlerTxt65",
                        () => applyOrientationProposal = true);
                }


                BusinessAccess.ProjectOperations.SetCountryAndLocation(
                    this.SelectedCountry.KeepAliveToken,
                    this.SelectedLocation.KeepAliveToken,
                    applyOrientationProposal);
                
                // The region is set on the project separately, after the country and location
                // operation.
                base.Model.RegionManagedId = this.SelectedRegion.ManagedEntityId;
            }
            else
            {
                base.Model.RegionManagedId = null;
                base.Model.CountryManagedId = null;
                base.Model.LocationManagedId = null;
            }

            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Open a dialog, prompting the user to enter a new location and assigns it to the current country.
        /// Automatically updates data of the current project.
        /// </summary>
        public void AddLocationDialog()
        {
            LocationPresentationAdapter newLocation = BusinessAccess.LocationFacade.NewLocation();
            new EditLocationDialog(newLocation).RunOnce();

            // If the location ID is still empty after the dialog, the user did not save a site,
            // and nothing on the project changes.
            if (!newLocation.LocationID.IsEmpty())
            {
                CountryPresentationAdapter newCountry = BusinessAccess.LocationFacade.GetCountry(newLocation.CountryID);
                RegionPresentationAdapter newRegion = BusinessAccess.LocationFacade.GetRegion(newCountry.RegionID);

                // These assignments go to the backing fields, bypassing the setters. The new ids
                // may not be in the currently loaded lists yet, so Single() in the setters would
                // throw. No change notification or cascade is raised here.
                selectedRegion = newRegion;
                selectedCountry = newCountry;
                selectedLocation = newLocation;

                // The project is written first, and then the lists are rebuilt from the project's
                // Region/Country/Location. This way the dropdowns contain and select the new site.
                UpdateLocationDataOnProject();

                SetSelectedLocation();
            }
        }

        /// <summary>
        /// Initializes the temperatures.
        /// </summary>
        /// <param name="currentUnit"> The current unit. </param>
        private void InitializeTemperatures(IUnitOfMeasure currentUnit)
        {
            // Units are set before the handlers are attached, so the initial fill does not write
            // back to the project.
            this.SetTemperatureUnits(currentUnit);

            // Only writable containers push edits to the project. The read-only limit boxes merely
            // display fixed bounds.
            foreach (TemperatureValueContainer container in _temperatureContainers.Values.Where(x => x.IsReadOnly == false))
            {
                container.ValueChanged += OnTemperatureValueChanged;
            }
        }

        /// <summary>
        /// Sets the temperature units.
        /// </summary>
        /// <param name="currentUnit"> The current unit. </param>
        private void SetTemperatureUnits(IUnitOfMeasure currentUnit)
        {
            // The flag is true while units are switched, so GetProjectTemperatures skips any
            // reload triggered during the switch. After the flag is reset, the values are reloaded
            // once explicitly in the new unit.
            _isRefreshingTemperaturesFromProject = true;
            // Input controls are locked while the unit changes, so no intermediate value in a
            // mixed unit can be typed or committed.
            this.AllowTemperatureAdjustment = false;
            foreach (var temperature in _temperatureContainers.Values)
            {
                temperature.UnitOfMeasure = currentUnit;
            }

            _isRefreshingTemperaturesFromProject = false;

            this.GetProjectTemperatures();
            this.AllowTemperatureAdjustment = true;
        }

        /// <summary>
        /// Updates all data from the temperature container from the project model.
        /// </summary>
        private void GetProjectTemperatures()
        {
            // Only modify temperatures if not somewhere refreshed before.
            if (!_isRefreshingTemperaturesFromProject && !_isRefreshingTemperaturesFromModel)
            {
                // SetValueFromBaseUnit may raise ValueChanged, and with it
                // OnTemperatureValueChanged. That handler does not check this flag, so values
                // written back here come from the containers as filled at that moment.
                _isRefreshingTemperaturesFromProject = true;

                this.TempLocMin.SetValueFromBaseUnit(base.Model.LocalMinimumTemperature);
                this.TempLocMax.SetValueFromBaseUnit(base.Model.LocalMaximumTemperature);
                this.TempLocDesign.SetValueFromBaseUnit(base.Model.LocalDesignTemperature);
                this.TempCellMin.SetValueFromBaseUnit(base.Model.CellMinimumTemperature);
                this.TempCellMax.SetValueFromBaseUnit(base.Model.CellMaximumTemperature);
                this.TempCellDesign.SetValueFromBaseUnit(base.Model.CellDesignTemperature);

                _isRefreshingTemperaturesFromProject = false;
            }
        }

        /// <summary>
        /// Updates all data of the temperature model.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private void OnTemperatureValueChanged(MeasuredValueContainer<TemperatureValue> container, double? oldValue, double? newValue)
        {
            // All six values are written back on any single change. This keeps the project in step
            // with the containers as a whole. A writable container that holds no value keeps the
            // project's current value.
            _isRefreshingTemperaturesFromModel = true;

            base.Model.LocalMinimumTemperature = this.TempLocMin.GetBaseValue() ?? base.Model.LocalMinimumTemperature;
            base.Model.LocalMaximumTemperature = this.TempLocMax.GetBaseValue() ?? base.Model.LocalMaximumTemperature;
            base.Model.LocalDesignTemperature = this.TempLocDesign.GetBaseValue() ?? base.Model.LocalDesignTemperature;
            base.Model.CellMinimumTemperature = this.TempCellMin.GetBaseValue() ?? base.Model.CellMinimumTemperature;
            base.Model.CellMaximumTemperature = this.TempCellMax.GetBaseValue() ?? base.Model.CellMaximumTemperature;
            base.Model.CellDesignTemperature = this.TempCellDesign.GetBaseValue() ?? base.Model.CellDesignTemperature;

            _isRefreshingTemperaturesFromModel = false;
        }

        /// <summary>
        /// Get the user's preferred temperature scale (deg C or deg F).
        /// </summary>
        private void SetTemperatureScale()
        {
            UserSettingsPresentationAdapter userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();
            if (userSettings.TemperatureScale == TemperatureScale.Fahrenheit)
            {
                this.InitializeTemperatures(UnitOfMeasure.DegreesFahrenheit);
            }
            else
            {
                this.InitializeTemperatures(UnitOfMeasure.DegreesCentigrades);
            }
        }

        /// <summary>
        /// Sets the temperature limits.
        /// </summary>
        private void SetTemperatureLimits()
        {
            // The limits are given in the base unit and shown converted. For example, -60 and 20
            // mark the allowed range of the minimum site temperature, and 60 the upper bound of
            // the maximum. If the base unit is °C, 60 displays as 140 in °F.
            this.TempLocMinTextBoxMinimum.SetValueFromBaseUnit(-60);
            this.TempLocMinTextBoxMaximum.SetValueFromBaseUnit(20);
            this.TempLocMaxTextBoxMaximum.SetValueFromBaseUnit(60);

            this.TempCellMinTextBoxMinimum.SetValueFromBaseUnit(-60);
            this.TempCellMinTextBoxMaximum.SetValueFromBaseUnit(20);
            // The upper bound for cell temperature (110) is higher than for the site maximum (60).
            this.TempCellMaxTextBoxMaximum.SetValueFromBaseUnit(110);
        }

        /// <summary>
        /// Load the available power grids.
        /// </summary>
        private void LoadPowerGrids()
        {
            this.PowerGrids.Clear();
            // The list is sorted once by DisplayNameSortBy. Only low voltage grids go in the list.
            // The first medium voltage grid in sort order is kept on its own for the medium
            // voltage option.
            var dataSet = BusinessAccess.ProjectFacade.GetPowerGrids().OrderBy(x => x.DisplayNameSortBy);
            foreach (PowerGridPresentationAdapter powerGrid in dataSet.Where(x => x.IsMediumVoltage == false))
            {
                this.PowerGrids.Add(new PowerGridPresentationWrapper(powerGrid));
            }

            // The "show all" entry is a pseudo grid and always exists exactly once. The filter
            // methods rely on Single() finding it.
            this.PowerGrids.Add(new ShowAllPowerGridsPresenter());
            this.MediumVoltagePowerGrid = dataSet.FirstOrDefault(x => x.IsMediumVoltage);

            this.ShowPreferedPowerGrids();
        }

        /// <summary>
        /// Sets the selected power grid.
        /// </summary>
        private void SetSelectedPowerGrid()
        {
            _isRefreshingInternal = true;
            bool isMediumVoltageSelected = false;

            if (base.Model.PowerGrid != null)
            {
                // A medium voltage grid is not in the list, so it is not assigned to
                // SelectedPowerGrid. Only the medium voltage flag is set, and the previous list
                // selection stays as it was.
                if (!base.Model.PowerGrid.IsMediumVoltage)
                {
                    this.SelectedPowerGrid = base.Model.PowerGrid;
                }

                isMediumVoltageSelected = base.Model.PowerGrid.IsMediumVoltage;
            }
            else
            {
                this.SelectedPowerGrid = null;
            }

            // The low and medium voltage flags are always set as exact opposites.
            this.IsMediumVoltageSelected = isMediumVoltageSelected;
            this.IsLowVoltageSelected = !isMediumVoltageSelected;

            this.ShowPreferedPowerGrids();
			
            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Updates the associated project entity power grid data in the project domain.
        /// </summary>
        private void UpdatePowerGridOnProject()
        {
            _isRefreshingInternal = true;

            // The grid to commit comes from the voltage choice. Medium voltage always uses the
            // single MediumVoltagePowerGrid, whatever the list selection is.
            PowerGridPresentationAdapter gridModel
                = this.IsMediumVoltageSelected ? this.MediumVoltagePowerGrid : this.SelectedPowerGrid;

            if (gridModel != null)
            {
                KeepAliveToken gridToken = gridModel.KeepAliveToken;
                BusinessAccess.ProjectOperations.SetPowerGrid(gridToken);

                this.OnModelCommitted(base.Model.Validate());
                // After committing, the UI state is re-read from the project so selection and
                // flags match what was actually stored.
                this.SetSelectedPowerGrid();
            }
            else
            {
                base.Model.PowerGridManagedId = null;
            }

            this.ShowPreferedPowerGrids();

            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Shows the preferred power grids based on grid code of country and power grid.
        /// </summary>
        private void ShowPreferedPowerGrids()
        {
            _isRefreshingInternal = true;

            // With no country, all grids are shown. Otherwise only the country's preferred grid
            // codes are shown, plus the code of the current project grid, so the selected grid
            // never disappears from the list.
            GridCode gridsToShowCode = GridCode.All;
            if (base.Model.Country != null)
            {
                gridsToShowCode = base.Model.Country.PreferedGrids;
            }

            if (base.Model.PowerGrid != null)
            {
                gridsToShowCode |= base.Model.PowerGrid.GridCode;
            }

            foreach (PowerGridPresentationWrapper powerGridModel in this.PowerGrids)
            {
                powerGridModel.IsVisible = gridsToShowCode.Contains(powerGridModel.GridCode);
            }

            // "Show all" is offered only when the filter actually hides something, meaning the
            // combined code is not GridCode.All.
            this.PowerGrids.Single(x => x is ShowAllPowerGridsPresenter).IsVisible = this.UseAdvancedFiltering
                                                                                     && gridsToShowCode
                                                                                        != GridCode.All;
            // After filtering, the toggle is reset. _isRefreshingInternal keeps this reset from
            // re-entering OnPropertyChanged.
            this.IsShowAllGridsActive = false;

            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Shows all power grids.
        /// </summary>
        private void ShowAllPowerGrids()
        {
            _isRefreshingInternal = true;

            foreach (PowerGridPresentationWrapper powerGridModel in this.PowerGrids)
            {
                powerGridModel.IsVisible = true;
            }

            this.PowerGrids.Single(x => x is ShowAllPowerGridsPresenter).IsVisible = false;
            this.IsShowAllGridsActive = true;

            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Shows the power grid info dialog.
        /// </summary>
        private void ShowPowerGridInfoDialog()
        {
            // SelectedPowerGrid is dereferenced without a null check, so this dialog expects a low
            // voltage grid to be selected.
            var infoDialog = new PowerGridInfoDialog
                                 {
                                     Name =
                                         SelectedPowerGrid.GridType.TranslateObject(),
                                     Voltage
                                         = this.SelectedPowerGrid.StringVoltageMeasuredValue.FullString,
                                     Description = this.SelectedPowerGrid.Description,
                                     Image = this.SelectedPowerGrid.LargeImage
                                 };

            infoDialog.RunOnce();
        }

        /// <summary>
        /// Called when [model committed].
        /// </summary>
        /// <param name="messages"> The messages. </param>
        protected override void OnModelCommitted(ValidationMessages messages)
        {
            ValidationConverter.Convert(messages, this.ErrorModel);
            base.OnModelCommitted(messages);
        }

        /// <summary>
        /// Sets the commands.
        /// </summary>
        /// <param name="commandHandler"> The command handler. </param>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(LocationCommands.AddLocation, this.AddLocationDialog);
            commandHandler.Register(WorkbenchCommands.ShowPreferedPowerGrids, this.ShowPreferedPowerGrids);
            commandHandler.Register(WorkbenchCommands.ShowAllPowerGrids, this.ShowAllPowerGrids);
            commandHandler.Register(HelpCommands.PowerGridInfo, this.ShowPowerGridInfoDialog);

            base.SetCommands(commandHandler);
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName"> Name of the property. </param>
        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedRegion":
                    // User changes cascade down the location chain: region reloads countries,
                    // country reloads locations, and location writes to the project. During
                    // programmatic restores (_isRefreshingInternal) the cascade is suppressed,
                    // because it would wipe the selections being restored.
                    if (!_isRefreshingInternal)
                    {
                        this.LoadCountries();
                    }

                    break;
                case "SelectedCountry":
                    // Changing the country reloads only the location list. SelectedLocation has
                    // already been cleared by the earlier LoadCountries, so the project keeps its
                    // old location until the user picks a new one.
                    if (!_isRefreshingInternal)
                    {
                        this.LoadLocations();
                    }

                    break;
                case "SelectedLocation":
                    if (!_isRefreshingInternal)
                    {
                        // Only a fully chosen region/country/location triple is written to the
                        // project. A partial selection clears all three managed ids (see
                        // UpdateLocationDataOnProject).
                        this.UpdateLocationDataOnProject();
                    }

                    break;

                case "IsShowAllGridsActive":
                    // Toggling the "show all" flag from the UI switches the list filter. The
                    // filter methods set the flag themselves under _isRefreshingInternal, so they
                    // do not re-enter this branch.
                    if (!_isRefreshingInternal)
                    {
                        if (this.IsShowAllGridsActive)
                        {
                            this.ShowAllPowerGrids();
                        }
                        else
                        {
                            this.ShowPreferedPowerGrids();
                        }
                    }

                    break;

                case "SelectedPowerGrid":
                case "IsMediumVoltageSelected":
                    // SelectedPowerGridId also raises SelectedPowerGrid, so a user pick in the
                    // list arrives here. IsLowVoltageSelected is not listed, so switching back to
                    // low voltage commits only through the paired IsMediumVoltageSelected change.
                    if (!_isRefreshingInternal)
                    {
                        this.UpdatePowerGridOnProject();
                    }

                    break;
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Called when [model property changed].
        /// </summary>
        /// <param name="propertyName"> Name of the property. </param>
        protected override void OnModelPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "Country":
                    this.ShowPreferedPowerGrids();
                    break;
                case "IsVDEARN4105Available":
                case "IsEEG2012Available":
                    this.SetAdvancedOptions();
                    break;
                case "PowerGrid":
                    this.SetSelectedPowerGrid();
                    break;
                case "LocalMinimumTemperature":
                case "LocalMaximumTemperature":
                case "LocalDesignTemperature":
                case "CellMinimumTemperature":
                case "CellMaximumTemperature":
                case "CellDesignTemperature":
                    this.GetProjectTemperatures();
                    break;
            }

            base.OnModelPropertyChanged(propertyName);
        }

        /// <summary>
        /// Called when [event model locations changed].
        /// </summary>
        private void OnEventModelLocationsChanged()
        {
            _isRefreshingInternal = true;
            SetSelectedLocation();
            _isRefreshingInternal = false;
        }

        /// <summary>
        /// Called when [event model unit of measure changed].
        /// </summary>
        /// <param name="newUnit"> The new unit. </param>
        private void OnEventModelUnitOfMeasureChanged(IUnitOfMeasure newUnit)
        {
            // Only temperature unit changes matter here. Other dimensions are ignored.
            if (newUnit.Dimension == UnitOfMeasureDimension.Temperature)
            {
                this.SetTemperatureUnits(newUnit);
            }
        }

        /// <summary>
        /// Called when [event model power grids changed].
        /// </summary>
        private void OnEventModelPowerGridsChanged()
        {
            _isRefreshingInternal = true;
            // The selection is parked and cleared before the reload, then restored by id against
            // the rebuilt list. If the grid no longer exists, the getter returns null. The flag
            // keeps these assignments from committing to the project.
            PowerGridPresentationAdapter oldModel = this.SelectedPowerGrid;
            this.SelectedPowerGrid = null;

            this.LoadPowerGrids();
            _isRefreshingInternal = true;

            this.SelectedPowerGrid = oldModel;
            _isRefreshingInternal = false;
        }

        #region IDisposable implementation

        /// <summary>
        /// Disposes the specified is disposing.
        /// </summary>
        /// <param name="isDisposing"> If set to <c>true</c> [is disposing]. </param>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                BusinessAccess.EventModel.GlobalUnitOfMeasureChanged -= OnEventModelUnitOfMeasureChanged;
                BusinessAccess.EventModel.PowerGridsChanged -= OnEventModelPowerGridsChanged;
                BusinessAccess.EventModel.LocationsChanged -= OnEventModelLocationsChanged;

                // These handlers were attached in InitializeTemperatures and must be detached,
                // together with the global event subscriptions, so the disposed model is not kept
                // alive or called.
                foreach (
                    TemperatureValueContainer container in
                        _temperatureContainers.Values.Where(x => x.IsReadOnly == false))
                {
                    container.ValueChanged -= OnTemperatureValueChanged;
                }
            }

            base.Dispose(isDisposing);
        }

        #endregion  // IDisposable implementation
    }
}
