using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using RENMENO.EvbeZa.Internationalization;
using BraveVex.Commands;
using RENMENO.EvbeZa.Common;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using RENMENO.EvbeZa.PresentationAdapter.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using BraveVex.ApplicationState;
using BraveVex.ErrorModels;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Contracts.Types;
using EvbeZa.WinForm;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// The view model of the Settings dialog
    /// </summary>
    public class UserSettingsDialog : DialogModel
    {
        #region Member

        /// <summary>
        /// The adapter that contains the settings of the global setting file
        /// </summary>
        public UserSettingsPresentationAdapter DataAdapter { get; set; }

        /// <summary>
        /// Holds all settings in the global settings file
        /// </summary>
        public GlobalSettingsPresentationAdapter GlobalSettings { get; set; }

        /// <summary>
        /// the possible result fields which could be selected by the customer to be viewed.
        /// </summary>
        public ObservableCollection<ResultIdentifier> AvailableResultFields { get; set; }

        /// <summary>
        /// The result fields the customer has selected
        /// </summary>
        public ObservableCollection<ResultIdentifier> SelectedResultFields { get; set; }

        /// <summary>
        /// A collection of regions for template locations
        /// </summary>
        public ObservableCollection<RegionPresentationAdapter> TemplateRegionList { get; set; }

        /// <summary>
        /// A collection of countries for template locations
        /// </summary>
        public ObservableCollection<CountryPresentationAdapter> TemplateCountryList { get; set; }

        /// <summary>
        /// A collection of locations for template locations
        /// </summary>
        public ObservableCollection<LocationPresentationAdapter> TemplateLocationList { get; set; }

        private Guid? selectedTemplateRegionId;

        private Guid? selectedTemplateCountryId;

        private Guid? selectedTemplateLocationId;

        /// <summary>
        /// The selected region for template locations
        /// </summary>
        public Guid? SelectedTemplateRegionId
        {
            get
            {
                return selectedTemplateRegionId;
            }
            set
            {
                selectedTemplateRegionId = value;
                OnPropertyChanged(() => SelectedTemplateRegionId);
            }
        }

        /// <summary>
        /// The selected country for template locations
        /// </summary>
        public Guid? SelectedTemplateCountryId
        {
            get
            {
                return selectedTemplateCountryId;
            }
            set
            {
                selectedTemplateCountryId = value;
                OnPropertyChanged(() => SelectedTemplateCountryId);
            }
        }

        /// <summary>
        /// The selected location for template locations
        /// </summary>
        public Guid? SelectedTemplateLocationId
        {
            get
            {
                return selectedTemplateLocationId;
            }
            set
            {
                selectedTemplateLocationId = value;
                OnPropertyChanged(() => SelectedTemplateLocationId);
            }
        }

        /// <summary>
        /// A collection of regions for user locations
        /// </summary>
        public ObservableCollection<RegionPresentationAdapter> RegionPresentationAdapterList { get; set; }

        /// <summary>
        /// A collection of countries for user locations
        /// </summary>
        public ObservableCollection<CountryPresentationAdapter> CountryPresentationAdapterList { get; set; }

        /// <summary>
        /// A collection of locations for user locations
        /// </summary>
        public ObservableCollection<LocationPresentationAdapter> LocationPresentationAdapterList { get; set; }

        /// <summary>
        /// The location that was selected in the library location tab
        /// </summary>
        public LocationPresentationAdapter SelectedLocation { get; set; }

        /// <summary>
        /// List of all user defined locations
        /// </summary>
        public ObservableCollection<LocationPresentationAdapter> UserLocationAdapterList { get; set; }

        public ObservableCollection<System.Tuple<string, PropositionConfigurations>> PropositionConfigurations { get; private set; }

        private LocationPresentationAdapter selectedUserLocation;

        /// <summary>
        /// The location that was selected in the location tab on the settings dialog
        /// </summary>
        public LocationPresentationAdapter SelectedUserLocation
        {
            get
            {
                return this.selectedUserLocation;
            }
            set
            {
                this.selectedUserLocation = value;
                this.OnPropertyChanged(() => this.SelectedUserLocation);
            }
        }

        /// <summary>
        /// The inverter type filter settings
        /// </summary>
        public InverterTypeFilterSettings InvFilterSettings { get; set; }

        /// <summary>
        /// User defines when to check for updates
        /// </summary>
        public ObservableCollection<System.Tuple<string, System.TimeSpan>> UpdateIntervals { get; private set; }

        /// <summary>
        /// Last date of availability of an update
        /// </summary>
        private string lastUpdate;

        /// <summary>
        /// Gets or sets the date of the last update
        /// </summary>
        public string LastUpdate
        {
            get
            {
                return this.lastUpdate;
            }

            set
            {
                this.lastUpdate = value;
                this.OnPropertyChanged(() => this.LastUpdate);
            }
        }

        /// <summary>
        /// Contains the path of the database
        /// </summary>
        private string databasePath;

        /// <summary>
        /// Gets or sets the path of the database
        /// </summary>
        public string DatabasePath
        {
            get
            {
                return this.databasePath;
            }

            set
            {
                this.databasePath = value;
                this.OnPropertyChanged(() => this.DatabasePath);
            }
        }

        /// <summary>
        /// Property Changed is triggered if this is set true.
        /// Property Changed sets the value of DataAdapter on each property change of the user interface.
        /// </summary>
        private bool AutoUpdate;

        /// <summary>
        /// list with possible test result fields
        /// </summary>
        private ResultProvider resultProvider;

        /// <summary>
        /// Represents the error model of this user setting dialog
        /// </summary>
        public GlobalSettingsErrorModel ErrorModel { get; set; }

        #endregion Member

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettingsDialog"/> class.
        /// </summary>
        public UserSettingsDialog()
        {
            Title = Translator.TranslateString("dlgSettingText");

            this.AvailableResultFields = new ObservableCollection<ResultIdentifier>();
            this.SelectedResultFields = new ObservableCollection<ResultIdentifier>();
            this.TemplateRegionList = new ObservableCollection<RegionPresentationAdapter>();
            this.TemplateCountryList = new ObservableCollection<CountryPresentationAdapter>();
            this.TemplateLocationList = new ObservableCollection<LocationPresentationAdapter>();
            this.RegionPresentationAdapterList = new ObservableCollection<RegionPresentationAdapter>();
            this.CountryPresentationAdapterList = new ObservableCollection<CountryPresentationAdapter>();
            this.LocationPresentationAdapterList = new ObservableCollection<LocationPresentationAdapter>();
            this.UserLocationAdapterList = new ObservableCollection<LocationPresentationAdapter>();
            this.UpdateIntervals = new ObservableCollection<System.Tuple<string, System.TimeSpan>>();
            this.PropositionConfigurations = new ObservableCollection<Tuple<string, PropositionConfigurations>>();

            this.ErrorModel = new GlobalSettingsErrorModel();

            // load entities to edit into the view model 
            this.DataAdapter = BusinessAccess.UserSettingsFacade.GetUserSetting();
            this.GlobalSettings = BusinessAccess.GlobalSettingsFacade.GetGlobalSetting(false);

            // fill lists of possible selections
            this.resultProvider = new ResultProvider();
            this.AvailableResultFields.AddRange(this.resultProvider.GetIdentifierList(BusinessAccess.UserSettingsFacade.GetResultFields()));
            this.SelectedResultFields.AddRange(this.resultProvider.GetIdentifierList(this.DataAdapter.SelectedResultFields));

            this.RegionPresentationAdapterList.AddRange(BusinessAccess.LocationFacade.GetRegions());
            this.UserLocationAdapterList.AddRange(BusinessAccess.LocationFacade.GetUserDefinedLocations());

            // Restores the saved default site by walking region, country and location in that
            // order, because each list is filled from the selection one level up. If the lookup
            // throws, for example for a location that no longer exists, only the region list is
            // loaded and nothing is preselected.
            try
            {
                var ActiveLocation = BusinessAccess.LocationFacade.GetLocation(this.DataAdapter.LocationIDForNewProject);
                var region = BusinessAccess.LocationFacade.GetCountry(ActiveLocation.CountryID);

                LoadTemplateRegionList();

                this.SelectedTemplateRegionId = region.RegionID;

                LoadTemplateCountryList();

                this.SelectedTemplateCountryId = ActiveLocation.CountryID;

                LoadTemplateLocations();

                this.SelectedTemplateLocationId = ActiveLocation.LocationID;
            }
            catch
            {
                // The region list is loaded again here because the exception can be thrown before
                // the load inside the try block runs.
                LoadTemplateRegionList();
            }


            this.InvFilterSettings = DataAdapter.InvFilterSettings;

            this.DatabasePath = Tools.GetDatabasePath();

            // The NoCheck entry still carries a 60-day span, so every entry in the list has a
            // TimeSpan value.
            this.UpdateIntervals.Add(new System.Tuple<string, System.TimeSpan>(Translator.TranslateObject(UpdateInterval.OneWeek), new System.TimeSpan(7, 0, 0, 0)));
            this.UpdateIntervals.Add(new System.Tuple<string, System.TimeSpan>(Translator.TranslateObject(UpdateInterval.OneMonth), new System.TimeSpan(30, 0, 0, 0)));
            this.UpdateIntervals.Add(new System.Tuple<string, System.TimeSpan>(Translator.TranslateObject(UpdateInterval.TwoMonths), new System.TimeSpan(60, 0, 0, 0)));
           
            // One entry per enum value, pairing the translated text with the value, in the order
            // Enum.GetValues returns them.
            foreach (PropositionConfigurations enumValue in Enum.GetValues(typeof(PropositionConfigurations)))
            {
                this.PropositionConfigurations.Add(Tuple.Create<string, PropositionConfigurations>(Translator.TranslateObject(enumValue), enumValue));
            }


            if (this.GlobalSettings.LastUpdate != null)
            {
                this.LastUpdate = GlobalSettings.LastUpdate.Value.ToLongDateString();
            }

            // Setting this last keeps the cascade in OnPropertyChanged off while the constructor
            // restores the saved region, country and location. Enabled earlier, each assignment
            // would clear the next level and undo the restore.
            this.AutoUpdate = true;
        }

        #endregion Constructor

        #region View Controller Logic

        /// <summary>
        /// Implement this method to connect any loaded user control with commands defined in the view model
        /// </summary>
        /// <param name="commandHandler">The command handler</param>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(SettingsCommands.SelectLetterHeadLogo, () => true, this.SelectLetterHeadLogo);
            commandHandler.Register(SettingsCommands.AddLocation, () => true, this.AddLocation);
            // Edit and Delete are only enabled while a user location is selected, because both use
            // SelectedUserLocation.
            commandHandler.Register(SettingsCommands.EditLocation, () => this.SelectedUserLocation != null, this.EditLocation);
            commandHandler.Register(SettingsCommands.DeleteLocation , () => this.SelectedUserLocation != null, this.DeleteLocation);
            commandHandler.Register(SettingsCommands.SelectProjectPath, () => true, this.SelectProjectPath);
            commandHandler.Register(SettingsCommands.SelectPdfPath, () => true, this.SelectPdfPath);
            commandHandler.Register(SettingsCommands.ResetMessages, this.CanResetMessages, this.ResetMessages);

            base.SetCommands(commandHandler);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // AutoUpdate is false while the constructor runs, so the cascade below only reacts to
            // user changes.
            if (this.AutoUpdate)
            {
                switch (propertyName)
                {
                    // A new region clears the country first, and that assignment re-enters this
                    // method and clears the location and its list too, before the countries of the
                    // new region are loaded.
                    case "SelectedTemplateRegionId":
                        this.SelectedTemplateCountryId = null;

                        this.LoadTemplateCountryList();
                        break;
                    case "SelectedTemplateCountryId":
                        this.SelectedTemplateLocationId = null;
                        this.LoadTemplateLocations();
                        break;
                    case "SelectedTemplateLocationId":
                        // Clearing the location during a cascade passes null, and that is skipped,
                        // so LocationIDForNewProject keeps the last chosen site until a new
                        // location is picked.
                        if (this.SelectedTemplateLocationId.HasValue)
                        {
                            this.DataAdapter.LocationIDForNewProject = this.SelectedTemplateLocationId.Value;
                        }

                        break;
                }

            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Use this method to execute logic that should take place after the user pressed the OK button
        /// </summary>
        protected override void OnDialogConfirmed()
        {
            using (MouseStateIndicator.Wait)
            {
                // Validation messages come from committing the global settings. Any message stops
                // the confirm, so nothing is saved and the dialog stays open with the errors shown
                // through ErrorModel.
                ValidationMessages messages = this.GlobalSettings.Commit();
                ValidationConverter.Convert(messages, this.ErrorModel);

                if (messages.Count > 0)
                {
                    return;
                }

                this.GlobalSettings.Commit();
                BusinessAccess.GlobalSettingsFacade.SaveGlobalSettings(this.GlobalSettings);

                var fieldList = this.resultProvider.GetFieldList(this.SelectedResultFields);
                this.DataAdapter.SelectedResultFields = new NotifyingArrayList<ResultFields>(fieldList);
                this.DataAdapter.InvFilterSettings = this.InvFilterSettings;

                // Trims the oldest entries at the front until the list is no longer than the
                // configured count. For example, 8 recent projects with a limit of 5 remove the
                // first 3.
                while (DataAdapter.NumberOfRecentProjects < DataAdapter.RecentProjects.Count)
                {
                    DataAdapter.RecentProjects.RemoveAt(0);
                }

                this.DataAdapter.Commit();
                BusinessAccess.UserSettingsFacade.SaveUserSetting(this.DataAdapter);


                // inform view on changes
                BusinessAccess.EventModel.TriggerLocationsChanged();

                // The unit event only tells Centigrade apart from everything else, so any other
                // TemperatureScale value is sent as Fahrenheit.
                if (this.DataAdapter.TemperatureScale == TemperatureScale.Celsius)
                {
                    BusinessAccess.EventModel.TriggerGlobalUnitOfMeasureChanged(UnitOfMeasure.DegreesCentigrades);
                }
                else
                {
                    BusinessAccess.EventModel.TriggerGlobalUnitOfMeasureChanged(UnitOfMeasure.DegreesFahrenheit);
                }

                BusinessAccess.EventModel.TriggerGlobalUnitOfMeasureSystemChanged(this.DataAdapter.LinearMeasurementSystem);

                BusinessAccess.Session.ResetDirectories();

                base.OnDialogConfirmed();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // resultProvider is created in the constructor, so it is always set by the time
                // this runs.
                this.resultProvider.Dispose();
            }

            base.Dispose(isDisposing);
        }

        #endregion View Controller Logic

        #region Private Methods

        /// <summary>
        /// Regions, countries and locations are listed by name so the cascading lists stay in a
        /// stable order.
        /// </summary>
        private void LoadTemplateRegionList()
        {
            this.TemplateRegionList.Clear();
            // load regions that contains countries and sort them
            this.TemplateRegionList.AddRange(
                BusinessAccess.LocationFacade.GetUsableRegions().OrderBy(x => x.RegionName).ToList());
        }

        private void LoadTemplateCountryList()
        {
            this.TemplateCountryList.Clear();

            // Without a selected region the country list stays empty.
            if (!this.SelectedTemplateRegionId.HasValue)
            {
                return;
            }

            // load related countries of selected region and sort them
            var list = BusinessAccess.LocationFacade.GetUsableCountries(this.SelectedTemplateRegionId.Value)
                       .OrderBy(x => x.CountryName).ToList();

            this.TemplateCountryList.AddRange(list);
        }

        private void LoadTemplateLocations()
        {
            this.TemplateLocationList.Clear();

            // Without a selected country the location list stays empty.
            if (!this.SelectedTemplateCountryId.HasValue)
            {
                return;
            }

            // load related locations of selected country and sort them
            var list =
                BusinessAccess.LocationFacade.GetUsableLocations(this.SelectedTemplateCountryId.Value)
                .OrderBy(x => x.LocationName).ToList();

            this.TemplateLocationList.AddRange(list);
        }

        /// <summary>
        /// Refresh of the user designed object list with locations
        /// User inputs will be overriden here
        /// </summary>
        private void RefreshUserLocationList()
        {
            // Reloads from the facade, so any unsaved edits held in the list objects are dropped.
            this.UserLocationAdapterList.Clear();
            this.UserLocationAdapterList.AddRange(BusinessAccess.LocationFacade.GetUserDefinedLocations());
        }

        /// <summary>
        /// Add new location
        /// </summary>
        private void AddLocation()
        {
            var dialog = new EditLocationDialog(BusinessAccess.LocationFacade.NewLocation());
            dialog.RunOnce();

            this.RefreshUserLocationList();
        }

        /// <summary>
        /// Edit selected location
        /// </summary>
        private void EditLocation()
        {
            if (this.SelectedUserLocation != null)
            {
                var dialog = new EditLocationDialog(this.SelectedUserLocation);
                dialog.RunOnce();

                this.RefreshUserLocationList();
            }
        }

        /// <summary>
        /// Delete user selected location, if no project reference is given
        /// </summary>
        private void DeleteLocation()
        {
            try
            {
                // The default site for new projects and the location of the open project cannot be
                // deleted. The exception text is a message key shown by the catch block below.
                if (this.SelectedUserLocation.LocationID == this.DataAdapter.LocationIDForNewProject)
                {
                    throw new ApplicationException("FehlerTxt50");
                }

                var currentProject = BusinessAccess.ProjectFacade.GetProject();
                if (currentProject != null && currentProject.Location != null && this.SelectedUserLocation.LocationID == currentProject.Location.LocationID)
                {
                    throw new ApplicationException("FehlerTxt51");
                }

                // Deletion runs only if the user confirms the FehlerTxt37 prompt, and the list is
                // refreshed inside the same action so it reflects the delete.
                System.Action action = () =>
                                                {
                                                    App.BusinessAccess.LocationFacade.DeleteLocation(
                                                        this.SelectedUserLocation.LocationID);

                                                    this.RefreshUserLocationList();
                                                };

                BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt37", action, false, false);
            }
            catch (ApplicationException ex)
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(ex.Message, false);
            }
        }

        /// <summary>
        ///  Selecting a letter head logo picture
        /// </summary>
        private void SelectLetterHeadLogo()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                InitialDirectory = BusinessAccess.Session.SelectedFileDialogPath,
                Filter = "Image Files(*.BMP;*.JPG;*.GIF)|*.BMP;*.JPG;*.GIF"
            };

            if (openFileDialog.ShowDialog() ?? false)
            {
                // The full file name, not just its folder, is stored as the next initial
                // directory.
                BusinessAccess.Session.SelectedFileDialogPath = openFileDialog.FileName;

                // The bitmap is loaded from the chosen file, and LetterHeadHasPicture is set only
                // after that load has returned.
                this.DataAdapter.LetterHeadPicture = new System.Drawing.Bitmap(openFileDialog.FileName);
                this.DataAdapter.LetterHeadHasPicture = true;
            }
        }

        private void SelectProjectPath()
        {
            var FolderPath = WinFormTools.SelectFolderDialog(DataAdapter.FolderForProject);

            // A null or empty result is treated as a cancelled folder dialog and keeps the current
            // folder.
            if (!string.IsNullOrEmpty(FolderPath))
            {
                DataAdapter.FolderForProject = FolderPath;
            }
        }

        private void SelectPdfPath()
        {
            var FolderPath = WinFormTools.SelectFolderDialog(DataAdapter.FolderForPDFFiles);
            if (!string.IsNullOrEmpty(FolderPath))
            {
                DataAdapter.FolderForPDFFiles = FolderPath;
            }
        }

        /// <summary>
        /// Reset all lost Communication messages
        /// </summary>
        private void ResetMessages()
        {
            // Replaces the list instead of clearing it, so CanResetMessages then reports false.
            this.DataAdapter.MessageResults = new List<MessageResultEntry>();
        }

        /// <summary>
        /// Determines whether there are messages to reset
        /// </summary>
        private bool CanResetMessages()
        {
            return this.DataAdapter.MessageResults.Count() > 0;
        }

        #endregion Private Methods
    }

}
