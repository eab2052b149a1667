using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Microsoft.Win32;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// Dialog for consumption data import
    /// </summary>
    public class ImportConsumptionDataDialog : DialogModel
    {
        #region Variables

        private LoadProfilePresentationAdapter loadProfile;
        private ConsumptionDataPresentationAdapter consumptionData;
        private List<int> numberOfDays;
        private List<int> resolutions;
        private List<IUnitOfMeasure> units;

        private int selectedNumberOfDays;
        private int selectedResolution;
        private IUnitOfMeasure selectedUnit;
        private FileInfo selectedFile;
        private int numberOfDataPoints;

        #endregion Variables


        #region Construction

        /// <summary>
        /// Initializes a new instance of the ImportConsumptionDataDialog class.
        /// </summary>
        /// <param name="loadProfile">The presentation adapter for the load profile</param>
        public ImportConsumptionDataDialog(LoadProfilePresentationAdapter loadProfile)
        {
            Title = Translator.TranslateString("dlgVerbrProfilImportText");
            LoadProfile = loadProfile;
            // 366 covers leap years; the import expects one full year of data.
            NumberOfDays = new List<int> { 365, 366 };
            // Resolutions are in minutes per data point.
            Resolutions = new List<int> { 5, 10, 15, 30, 60 };
            Units = new List<IUnitOfMeasure> { UnitOfMeasure.Watt, UnitOfMeasure.KiloWatt };

            // The setters run in sequence and each one recalculates NumberOfDataPoints. While
            // SelectedResolution is still 0, the division guard returns 0.
            SelectedNumberOfDays = 365;
            // With 365 days at 15 minutes the count becomes 365*24*60/15 = 35040.
            SelectedResolution = 15;
            // Units must be assigned before this line, or indexing it fails.
            SelectedUnit = Units[0];
        }

        #endregion Construction


        #region Properties

        /// <summary>
        /// Gets or sets the load profile the consumption data is assigned to
        /// </summary>
        public LoadProfilePresentationAdapter LoadProfile
        {
            get { return loadProfile; }
            set
            {
                loadProfile = value;
                OnPropertyChanged(() => LoadProfile);
            }
        }

        /// <summary>
        /// Gets or sets the consumption data
        /// </summary>
        public ConsumptionDataPresentationAdapter ConsumptionData
        {
            get { return consumptionData; }
            set
            {
                consumptionData = value;
                OnPropertyChanged(() => ConsumptionData);
            }
        }

        /// <summary>
        /// Gets or sets the list of possible number of days 
        /// </summary>
        public List<int> NumberOfDays
        {
            get { return numberOfDays; }
            set
            {
                numberOfDays = value;
                OnPropertyChanged(() => NumberOfDays);
            }
        }

        /// <summary>
        /// Gets or sets the list of possible resolutions
        /// </summary>
        public List<int> Resolutions
        {
            get { return resolutions; }
            set
            {
                resolutions = value;
                OnPropertyChanged(() => Resolutions);
            }
        }

        /// <summary>
        /// Gets or sets the list of possible units
        /// </summary>
        public List<IUnitOfMeasure> Units
        {
            get { return units; }
            set
            {
                units = value;
                OnPropertyChanged(() => Units);
            }
        }

        /// <summary>
        /// Gets or sets the selected number of days
        /// </summary>
        public int SelectedNumberOfDays
        {
            get { return selectedNumberOfDays; }
            set
            {
                selectedNumberOfDays = value;
                OnPropertyChanged(() => SelectedNumberOfDays);
                // The point count depends on both days and resolution, so it is recomputed
                // whenever either one changes.
                NumberOfDataPoints = CalculateNumberOfDataPoints();
            }
        }

        /// <summary>
        /// Gets or sets the selected resolution
        /// </summary>
        public int SelectedResolution
        {
            get { return selectedResolution; }
            set
            {
                selectedResolution = value;
                OnPropertyChanged(() => SelectedResolution);
                NumberOfDataPoints = CalculateNumberOfDataPoints();
            }
        }

        /// <summary>
        /// Gets or sets the selected unit
        /// </summary>
        public IUnitOfMeasure SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value;
                OnPropertyChanged(() => SelectedUnit);
            }
        }

        /// <summary>
        /// Gets or sets the selected consumption profile file
        /// </summary>
        public FileInfo SelectedFile
        {
            get { return selectedFile; }
            set
            {
                selectedFile = value;
                OnPropertyChanged(() => SelectedFile);
            }
        }

        /// <summary>
        /// Gets or sets the number of data points
        /// </summary>
        public int NumberOfDataPoints
        {
            get { return numberOfDataPoints; }
            set
            {
                numberOfDataPoints = value;
                OnPropertyChanged(() => NumberOfDataPoints);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates the dialog commands
        /// </summary>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            base.SetCommands(commandHandler);
            // Import stays disabled until a file is selected that still exists on disk, checked
            // each time the command state is queried.
            commandHandler.Register(LoadProfileCommands.ImportConsumptionData,
                                    () => SelectedFile != null && SelectedFile.Exists,
                                    new Action(OnImport));

            commandHandler.Register(ApplicationCommands.Help, new Action(ShowHelp));
            commandHandler.Register(DialogCommands.Select, new Action(OnSelectFile));

        }

        /// <summary>
        /// imports the selected consumption data file
        /// </summary>
        public void OnImport()
        {
            try
            {
                // The result is stored on the dialog before it closes, so the caller can read
                // ConsumptionData afterwards.
                ConsumptionData = BusinessAccess.LoadProfileFacade.ImportConsumptionData(SelectedFile.FullName, SelectedNumberOfDays, SelectedResolution, SelectedUnit);
                BusinessAccess.MessageDispatcher.TriggerInformationMessage(
                    (TranslationKey)"Info_ImportSuccessfull", true);
                // The dialog closes only after a successful import; on failure it stays open so
                // the user can change the settings.
                CloseCommand.Execute(this);
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user and not rethrown, and ConsumptionData keeps
                // its previous value.
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(
                    (TranslationKey)"Info_ImportFailed", ex.Message, false);
            }
        }

        /// <summary>
        /// returns the number of data points based on the previous selection
        /// </summary>
        /// <returns></returns>
        private int CalculateNumberOfDataPoints()
        {
            // Guards against division by zero, which is possible while the construction is still
            // in progress.
            if (SelectedResolution == 0)
    	        return 0;
            // Example: 366*24*60/5 = 105408. Integer division truncates resolutions that do not
            // divide 1440 evenly.
            return SelectedNumberOfDays * 24 * 60 / SelectedResolution;
        }

        /// <summary>
        /// Opens the help system
        /// </summary>
        public void ShowHelp()
        {
            // The help file name depends on the UI language, for example the _de suffix; a missing
            // file falls through to the catch.
            var fileName = string.Format("help-import-load-profile_{0}.pdf", Translator.CurrentLanguage.TwoLetterISOLanguageName);
            var help = Path.Combine(Tools.GetDocumentationPath(), fileName);
            try
            {
                // Opens the PDF with the shell's associated viewer; if there is no file or no
                // viewer, the call throws.
                Process.Start(help);
            }
            catch
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage((TranslationKey)"FehlerTxt20", false);
            }
        }
        #endregion Methods

        /// <summary>
        /// Opens the dialog for the file selection
        /// </summary>
        public void OnSelectFile()
        {
            var dialog = new OpenFileDialog();
            dialog.SetFilter(BusinessAccess.LoadProfileFacade.GetConsumptionDataFileFilters(), true);
            // Pre-selects the previous file so that reopening the dialog starts from it.
            if (SelectedFile != null)
                dialog.FileName = SelectedFile.FullName;

            var result = dialog.ShowDialog();
            // ShowDialog returns null or false on cancel, and in that case the earlier selection
            // is kept.
            if ((result.HasValue) && (result.Value))
                SelectedFile = new FileInfo(dialog.FileName);
        }
    }
}
