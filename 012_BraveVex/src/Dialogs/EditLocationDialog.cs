/*
 * Edits or creates a location: it loads region and power grid lists, fills the selections from the
 * location or a chosen template, and on confirmation copies names and weather data into the model,
 * validates and stores it. Weather data comes either from a built-in station, picked through
 * cascading region, country and station lists, or from an imported file held in WeatherData. The
 * OnPropertyChanged override drives the cascade, so selections must be set region, then country,
 * then station. The power grid subscription made in the constructor is removed in Dispose.
 */
namespace BraveVex.Dialogs
{
    #region Using-Directives

    using Microsoft.Win32;
    using EvbeZa.Common;
    using EvbeZa.Common.Files;
    using RENMENO.EvbeZa.WpfCommon.Commands;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain;
    using RENMENO.EvbeZa.Domain.Validation;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using BraveVex.ErrorModels;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;

    #endregion Using-Directives
    /// <summary>
    /// Dialog to create or edit locations.
    /// </summary>
    public class EditLocationDialog : DialogModel<LocationPresentationAdapter>
    {
        // ------------------------------------------------------------------------------------------------
        #region Fields
        private Guid? selectedRegion;
        /// <summary>
        /// Backs IsRENMENOWeatherSource. True means weather data comes from the built-in station
        /// list, false means it is imported from a user file.
        /// </summary>
        private bool isRENMENOWeatherSource;
        /// <summary>
        /// Selections of the station picker; setting each through its property refills the next
        /// list in the cascade, and a null value leaves that next list empty.
        /// </summary>
        private Guid? selectedWeatherDataRegion;
        private Guid? selectedWeatherDataCountry;
        /// <summary>
        /// User-defined weather data, either imported from a file or rebuilt from the location's
        /// own fields; null when there is none.
        /// </summary>
        private WeatherDataPresentationAdapter weatherData;
        /// <summary>
        /// Guid.Empty means no station is selected; for a built-in source OnDialogConfirmed writes
        /// this value into Model.WeatherDataGuid.
        /// </summary>
        private Guid selectedWeatherDataLocation;
        #endregion Fields

        // ------------------------------------------------------------------------------------------------
        #region Construction and Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="EditLocationDialog"/> class.
        /// </summary>
        /// <param name="location">The location.</param>
        public EditLocationDialog(LocationPresentationAdapter location)
            : base(location)
        {
            this.Title = Translator.TranslateString("dlgOrtDatenText");
            this.RegionList = new ObservableCollection<RegionPresentationAdapter>();
            this.CountryList = new ObservableCollection<CountryPresentationAdapter>();
            this.WeatherDataRegionList = new ObservableCollection<RegionPresentationAdapter>();
            this.WeatherDataCountryList = new ObservableCollection<CountryPresentationAdapter>();
            this.WeatherDataLocationList = new ObservableCollection<LocationPresentationAdapter>();
            this.ErrorModel = new LocationErrorModel();
            
            IList<RegionPresentationAdapter> regions = BusinessAccess.LocationFacade.GetRegions();
            foreach (RegionPresentationAdapter region in regions)
            {
                this.RegionList.Add(region);
            }

            IList<RegionPresentationAdapter> regionsWithWeatherdata = BusinessAccess.LocationFacade.GetUsableRegions();
            foreach (RegionPresentationAdapter region in regionsWithWeatherdata)
            {
                this.WeatherDataRegionList.Add(region);
            }

            this.LoadPowerGrids();
            // Subscribed after the first load so later power grid changes reload the list; the
            // handler is removed in Dispose, otherwise the event model would keep calling and
            // holding this dialog.
            BusinessAccess.EventModel.PowerGridsChanged += this.LoadPowerGrids;
            this.Model.Name = this.Model.LocationName;
            // Set through the field, not the property, because the property raises the
            // IsRENMENOWeatherSource case in OnPropertyChanged, which would clear
            // Model.WeatherDataGuid before the lists below could pick it up.
            this.isRENMENOWeatherSource = !this.Model.IsWeatherDataUserDefined;
            // Only an existing location, one with a non-empty LocationID, has country and weather
            // selections to restore; a new one starts with empty pickers.
            if (!GuidTools.IsNullOrEmpty(this.Model.LocationID))
            {
                this.RefreshLocationLists(this.Model);
            }
        }
        #endregion Construction and Initialization
        
        #region IDisposable-Members
        /// <summary>
        /// Disposes the resources.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {                
                BusinessAccess.EventModel.PowerGridsChanged -= this.LoadPowerGrids;
            }
            base.Dispose(isDisposing);
        }
        #endregion IDisposable-Members   
     
        // ------------------------------------------------------------------------------------------------
        #region Properties
        /// <summary>
        /// Gets a list of Regions.
        /// </summary>
        public ObservableCollection<RegionPresentationAdapter> RegionList { get; set; }
        /// <summary>
        /// Gets a list of countries to be shown in the selection.
        /// </summary>
        public ObservableCollection<CountryPresentationAdapter> CountryList { get; set; }
        /// <summary>
        /// Gets or sets the selected region.
        /// </summary>
        public Guid? SelectedRegion
        {
            get
            {
                return this.selectedRegion;
            }

            set
            {
                // The notification goes through the override, which refills CountryList with that
                // region's countries.
                this.selectedRegion = value;
                this.OnPropertyChanged(() => this.SelectedRegion);
            }
        }
        /// <summary>
        /// Gets a value indicating whether is RENMENO Weather source.
        /// </summary>
        public bool IsRENMENOWeatherSource
        {
            get
            {
                return this.isRENMENOWeatherSource;
            }

            set
            {
                // Raising the change makes OnPropertyChanged set Model.IsWeatherDataUserDefined to
                // the opposite value and clear Model.WeatherDataGuid, so switching source drops
                // any previous weather reference.
                this.isRENMENOWeatherSource = value;
                this.OnPropertyChanged(() => this.IsRENMENOWeatherSource);
            }
        }
        /// <summary>
        /// Gets a list of Regions to be shown in the selection.
        /// </summary>
        public ObservableCollection<RegionPresentationAdapter> WeatherDataRegionList { get; set; }
        /// <summary>
        /// Gets a list of countries to be shown in the selection.
        /// </summary>
        public ObservableCollection<CountryPresentationAdapter> WeatherDataCountryList { get; set; }
        /// <summary>
        /// Gets a list of locations to be shown in the selection.
        /// </summary>
        public ObservableCollection<LocationPresentationAdapter> WeatherDataLocationList { get; set; }
        /// <summary>
        /// Gets or sets the selected weatherdataregion.
        /// </summary>
        public Guid? SelectedWeatherDataRegion
        {
            get
            {
                return this.selectedWeatherDataRegion;
            }

            set
            {
                this.selectedWeatherDataRegion = value;
                this.OnPropertyChanged(() => this.SelectedWeatherDataRegion);
            }
        }
        /// <summary>
        /// Gets or sets the selected weatherdatacountry.
        /// </summary>
        public Guid? SelectedWeatherDataCountry
        {
            get
            {
                return this.selectedWeatherDataCountry;
            }

            set
            {
                this.selectedWeatherDataCountry = value;
                this.OnPropertyChanged(() => this.SelectedWeatherDataCountry);
            }
        }
        /// <summary>
        /// Gets or sets the weatherdata.
        /// </summary>
        public WeatherDataPresentationAdapter WeatherData
        {
            get
            {
                return this.weatherData;
            }

            set
            {
                this.weatherData = value;
                this.OnPropertyChanged(() => this.WeatherData);
            }
        }

        /// <summary>
        /// Gets or sets the selected weatherdatalocation.
        /// </summary>
        public Guid SelectedWeatherDataLocation
        {
            get
            {
                return this.selectedWeatherDataLocation;
            }

            set
            {
                this.selectedWeatherDataLocation = value;
                this.OnPropertyChanged(() => this.SelectedWeatherDataLocation);
            }
        }
        public IList<PowerGridPresentationAdapter> PowerGridList
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the error model.
        /// </summary>
        public LocationErrorModel ErrorModel { get; set; }
        #endregion Properties

        /// <summary>
        /// Loads the powergrid.
        /// </summary>
        private void LoadPowerGrids()
        {
            this.PowerGridList = BusinessAccess.ProjectFacade.GetPowerGrids();
        }

        /// <summary>
        /// Refresh locations.
        /// </summary>
        private void RefreshLocationLists(LocationPresentationAdapter location)
        {
            var adapter = BusinessAccess.LocationFacade;
            var country = adapter.GetCountry(location.CountryID);
            
            // Setting the region first refills CountryList, so the country assigned next is
            // already among the listed entries; for a template this also moves the edited model
            // into the template's country.
            this.SelectedRegion = country.RegionID;
            this.Model.CountryID = country.CountryID;
            
            // Without weather data the user gets the error message, the station selection and
            // weather data are cleared, and the source flag is left as it was.
            if (!BusinessAccess.LocationFacade.HasWeatherData(location))
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage("FehlerTxt31");
                this.SelectedWeatherDataLocation = Guid.Empty;
                this.WeatherData = null;
                return;
            }

            this.RefreshWeatherData(location);
        }

        /// <summary>
        /// Refresh weatherdata.
        /// </summary>
        private void RefreshWeatherData(LocationPresentationAdapter location)
        {
            // User-defined data is rebuilt from the location's stored fields; a built-in source
            // with a non-empty WeatherDataGuid restores the station picker; a built-in source with
            // an empty guid selects nothing.
            if (location.IsWeatherDataUserDefined)
            {
                this.SetWeatherDataFromLocation(location);
            }
            else if (location.WeatherDataGuid != Guid.Empty)
            {
                var adapter = BusinessAccess.LocationFacade;
                // Finds the station location that owns the weather data, then selects its region,
                // country and guid in that order so each set refills the list the next one must be
                // found in.
                var weatherDataLocation = adapter.GetLocationByWeatherDataID(location.WeatherDataGuid);
                var country = adapter.GetCountry(weatherDataLocation.CountryID);

                this.SelectedWeatherDataRegion = country.RegionID;
                this.SelectedWeatherDataCountry = weatherDataLocation.CountryID;
                this.SelectedWeatherDataLocation = weatherDataLocation.WeatherDataGuid;
            }

            // Going through the property sets Model.IsWeatherDataUserDefined and clears
            // Model.WeatherDataGuid; the guid is kept because the branches above already copied it
            // into SelectedWeatherDataLocation or WeatherData.ID, from which OnDialogConfirmed
            // writes it back.
            this.IsRENMENOWeatherSource = !location.IsWeatherDataUserDefined;
        }
        /// <summary>
        /// Check if the name is already preserved. Returns true if the name is preserved => error message.
        /// </summary>
        /// <returns>True if name is already preserved else false.</returns>
        private bool IsLocationNamePreserved()
        {
            // Names are compared trimmed and lower-cased with the current culture, and a null name
            // becomes an empty string; for example "  Berlin " matches an existing national or
            // international name "berlin".
            var validatedName = (this.Model.Name != null) ? this.Model.Name.Trim().ToLower() : string.Empty;
            // Candidates are the other locations of the same country; the location itself is
            // excluded by LocationID so re-saving it under its own name is not a clash.
            var locations =
                BusinessAccess.LocationFacade.GetLocations(this.Model.CountryID).Where(
                    location => location.LocationID != this.Model.LocationID).Select(
                    x =>
                    new
                    {
                        NationalName = x.LocationNameNational.Trim().ToLower(),
                        InternationalName = x.LocationNameInternational.Trim().ToLower()
                    });
            // A clash puts an ERROR message on ErrorModel.Name before HasErrors is checked in
            // OnDialogConfirmed; OnModelPropertyChanged clears it once the name is edited.
            if (locations.Any(x => validatedName == x.NationalName || validatedName == x.InternationalName))
            {
                string msg = string.Format("Der Standort \"{0}\" ist in diesem Land bereits vorhanden.", this.Model.Name);                   
                ErrorModel.Name = new ValidationMessage("Name", msg, ValidationMessageType.ERROR);
                return true;
            }
            return false;
        }       
      
        /// <summary>
        /// Sets the commands.
        /// </summary>
        /// <param name="commandHandler">The command handler.</param>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // The import command can execute only while the built-in source is off, that is while
            // the location uses user-defined weather data; the other two commands have no
            // condition.
            commandHandler.Register(
                BraveVex.Commands.LocationCommands.DataImportDialog,
                () => !this.IsRENMENOWeatherSource,
                this.ImportWeatherData);

            commandHandler.Register(
                BraveVex.Commands.LocationCommands.SelectTemplateDialog,
                this.SelectTemplate);

            commandHandler.Register(
                ApplicationCommands.Help,
                this.ShowHelp);

            base.SetCommands(commandHandler);
        }

        /// <summary>
        /// Imports the weather data using the standard weatherdata parser.
        /// </summary>
        private void ImportWeatherData()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.SetFilter(BusinessAccess.LocationFacade.GetWeatherDataFileFilters().ToArray(), true);
                bool? result = dlg.ShowDialog();
                // ShowDialog returns null or false on cancel; GetValueOrDefault(false) treats both
                // as cancel, leaving WeatherData unchanged.
                if (result.GetValueOrDefault(false))
                {
                    // The wait indicator is shown only while the file is parsed and is released by
                    // the using block even if the import throws.
                    using (ApplicationState.MouseStateIndicator.Wait)
                    {
                        this.WeatherData = BusinessAccess.LocationFacade.ImportWeatherData(dlg.FileName);
                    }

                    // The imported data is shown for checking right away; nothing is stored here,
                    // storing happens in OnDialogConfirmed.
                    var checkWeatherDataDialog = new CheckWeatherDataDialog(this.WeatherData);
                    checkWeatherDataDialog.RunOnce();
                }
            }
            catch (Exception e)
            {
                // Any failure, from the file dialog, the import or the check dialog, is reported
                // with the exception message; if the import itself throws, WeatherData keeps its
                // previous value.
                BusinessAccess.MessageDispatcher.TriggerErrorMessage("Info_ImportFailed", e.Message);

            }
        }

        /// <summary>
        /// change values from selected location
        /// </summary>
        private void SelectTemplate()
        {
            var locationDlg = new SelectLocationDialog(Model.LocationID);
            if (locationDlg.RunOnce())
            {
                // The template's region, country and weather selections are loaded first, which
                // sets the edited model's CountryID and, when the template has weather data, its
                // weather source to the template's.
                RefreshLocationLists(locationDlg.SelectedLocation);

                string copyFrom = Translator.TranslateFormatted("lblModKopieVonText", locationDlg.SelectedLocation.LocationName);
                // The name is built from a translated pattern filled with the template's name, and
                // GetValidName turns it into the name actually used; the proposals, power grid and
                // power range are then copied unchanged.
                Model.Name = BusinessAccess.LocationFacade.GetValidName(copyFrom);
                Model.InclinationProposal = locationDlg.SelectedLocation.InclinationProposal;
                Model.AzimuthProposal = locationDlg.SelectedLocation.AzimuthProposal;
                Model.DefaultPowerGrid = locationDlg.SelectedLocation.DefaultPowerGrid;
                Model.ImbalanceLoad = locationDlg.SelectedLocation.ImbalanceLoad;
                Model.NomPowerFrom = locationDlg.SelectedLocation.NomPowerFrom;
                Model.NomPowerTo = locationDlg.SelectedLocation.NomPowerTo;
            }
        }

        /// <summary>
        /// Shows the help.
        /// </summary>
        private void ShowHelp()
        {
            // Picks the help file by the current language, for example English gives
            // help-import-weather_en.pdf in the documentation folder.
            var fileName = "help-import-weather_" + Translator.CurrentLanguage.TwoLetterISOLanguageName + ".pdf";
            var filePath = Path.Combine(Tools.GetDocumentationPath(), fileName);

            try
            {
                // Process.Start opens the PDF with its associated program; a missing file or no
                // such program ends in the catch and an error message.
                Process.Start(filePath);
            }
            catch
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage("FehlerTxt20");
            }
        }

        /// <summary>
        /// Sets the weatherdata from location.
        /// </summary>
        private void SetWeatherDataFromLocation(LocationPresentationAdapter location)
        {
            // Builds a fresh WeatherData object from the location's stored fields, with its
            // WeatherDataGuid as ID, so a non-empty guid keeps OnDialogConfirmed from storing this
            // data again.
            if (location.IsWeatherDataUserDefined)
            {
                this.WeatherData = BusinessAccess.LocationFacade.NewWeatherData();
                this.WeatherData.Resolution = location.dT;
                this.WeatherData.Latitude = location.Latitude;
                this.WeatherData.Longitude = location.Longitude;
                this.WeatherData.LongitudeAdust = location.LongitudeAdust;
                this.WeatherData.ScaleFactor = location.Factor;
                this.WeatherData.Description = location.Description;
                this.WeatherData.Reference = location.Reference;
                this.WeatherData.SourceFile = location.SourceFile;
                this.WeatherData.SourceFormat = location.SourceFormat;
                this.WeatherData.TimeZone = location.TimeZone;
                this.WeatherData.ID = location.WeatherDataGuid;
                this.WeatherData.TimeAdjust = location.TimeAdjust;
            }
        }

        /// <summary>
        /// Sets the weatherdata to location.
        /// </summary>
        private void SetWeatherDataToLocation(WeatherDataPresentationAdapter weatherData)
        {
            // The inverse of SetWeatherDataFromLocation, applied only when the model is set to
            // user-defined data; the guid copied into the model is the ID of the weather data.
            if (this.Model.IsWeatherDataUserDefined)
            {
                this.Model.dT = weatherData.Resolution;
                this.Model.Latitude = weatherData.Latitude;
                this.Model.Longitude = weatherData.Longitude;
                this.Model.LongitudeAdust = weatherData.LongitudeAdust;
                this.Model.Factor = weatherData.ScaleFactor;
                this.Model.WeatherDataGuid = weatherData.ID;
                this.Model.Reference = weatherData.Reference;
                this.Model.SourceFile = weatherData.SourceFile;
                this.Model.SourceFormat = weatherData.SourceFormat;
                this.Model.TimeZone = weatherData.TimeZone;
                this.Model.Description = weatherData.Description;
                this.Model.TimeAdjust = this.WeatherData.TimeAdjust;
            }
        }

        /// <summary>
        /// Called when the dialog is confirmed.
        /// </summary>
        protected override void OnDialogConfirmed()
        {
            this.Model.LocationNameNational = this.Model.Name;
            this.Model.LocationNameInternational = this.Model.Name;
            if (this.Model.IsWeatherDataUserDefined)
            {
                if (this.WeatherData != null)
                {
                    // StoreWeatherData runs only for data whose ID is Guid.Empty; data rebuilt
                    // from an existing location carries that location's guid and is not stored
                    // again.
                    if (WeatherData.ID == Guid.Empty)
                    {
                        BusinessAccess.LocationFacade.StoreWeatherData(this.WeatherData);
                    }

                    this.SetWeatherDataToLocation(this.WeatherData);
                }
            }
            else
            {
                this.Model.WeatherDataGuid = this.selectedWeatherDataLocation;
            }

            // Commit returns validation messages, which are mapped onto ErrorModel so the view can
            // show them.
            ValidationMessages validationMessages = this.Model.Commit();
            ValidationConverter.Convert(validationMessages, this.ErrorModel);

            // The duplicate-name check runs only when Commit left no name message, so a commit
            // message wins; its boolean result is ignored, only the message it sets matters.
            if (this.ErrorModel.Name == null)
            {
                this.IsLocationNamePreserved();
            }

            // Only an error-free dialog stores the location, announces the change and calls the
            // base confirmation; otherwise the base is not called and the errors stay visible.
            if (!this.ErrorModel.HasErrors())
            {
                BusinessAccess.LocationFacade.StoreLocation(this.Model);
                BusinessAccess.EventModel.TriggerLocationsChanged();
                base.OnDialogConfirmed();
            }
        }

        /// <summary>
        /// Called when a model properties value hase changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void OnModelPropertyChanged(string propertyName)
        {
            if (propertyName == "Name")
            {
                // Editing the name clears an ERROR message on it, such as the duplicate-name
                // error, so a stale error disappears as soon as the user types; other message
                // types stay.
                if (this.ErrorModel.Name != null && this.ErrorModel.Name.MessageType == ValidationMessageType.ERROR)
                {
                    this.ErrorModel.Name = null;
                }
            }
        }
       
        /// <summary>
        /// Called when a property of the view model has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            var app = BraveVex.App.BusinessAccess;
            // Both start as empty throwaway lists, so for property names without a case the Clear
            // and Add steps below do nothing to the view's lists.
            IList collectionToRefresh = new ArrayList();
            IList values = new ArrayList();

            switch (propertyName)
            {
                case "SelectedRegion":
                    collectionToRefresh = this.CountryList;

                        // A null region leaves values empty, so CountryList is just cleared; the
                        // cast requires the returned list to also implement the non-generic IList.
                        if (this.SelectedRegion != null)
                        {
                            values = (IList)app.LocationFacade.GetCountries(SelectedRegion.Value);
                        }
                    break;
                case "SelectedWeatherDataRegion":                   
                    collectionToRefresh = this.WeatherDataCountryList;                    
                    if (this.SelectedWeatherDataRegion != null)
                    {
                        values = (IList)app.LocationFacade.GetUsableCountries(SelectedWeatherDataRegion.Value);
                    }
                    break;
                case "SelectedWeatherDataCountry":                  
                    collectionToRefresh = this.WeatherDataLocationList;                    
                    // Access result immediately in order to prevent ObservableCollection
                    // from deferring the update to UI update frame => leads to hidden collection item.
                    if (this.SelectedWeatherDataCountry != null)
                    {
                        // Entries flagged IsUserDefined are left out, so the station list offers
                        // only non-user-defined weather locations.
                        values = app.LocationFacade.GetUsableLocations(SelectedWeatherDataCountry.Value)
                            .Where(item => item.IsUserDefined == false).ToList();
                    }
                    
                    break;
                case "IsRENMENOWeatherSource":
                    // reset values if user defined
                    this.Model.IsWeatherDataUserDefined = !this.IsRENMENOWeatherSource;
                    this.Model.WeatherDataGuid = Guid.Empty;
                    break;
            }

            // The list is cleared and refilled before the base notification is raised, so the
            // refill is complete when the selection change is announced.
            collectionToRefresh.Clear();
            foreach (var value in values)
            {
                collectionToRefresh.Add(value);
            }

            base.OnPropertyChanged(propertyName);
        }
    }
}
