using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Update;
using BraveVex.ApplicationState;


namespace BraveVex.Dialogs
{
    /// <summary>
    /// View model class for the online update dialog.
    /// </summary>
    public class OnlineUpdateDialog : DialogModel
    {
        private OnlineUpdateService onlineUpdateService;
        private UpdateDownloader updateDownloader;

        private IGuiDispatcher dispatcher;

        private Thread thread;

        private GlobalSettingsPresentationAdapter globalSettings;
        private UserSettingsPresentationAdapter userSettings;

        private double progressPercentage;
        private string progressMessage;

        private bool isUpdateDisabled;
        private bool isUpdateCompleted;

        private bool requiresGlobalRefresh;

        #region --- Properties ---

        private bool isProgramUpdateEnabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether [is program update enabled].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is program update enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsProgramUpdateEnabled
        {
            get { return isProgramUpdateEnabled; }
            set
            {
                isProgramUpdateEnabled = value;
                OnPropertyChanged(() => IsProgramUpdateEnabled);

                // Update stays disabled unless at least one category is both enabled and checked;
                // for example program enabled and checked makes it false even when database is
                // unchecked.
                IsUpdateDisabled = (!IsProgramUpdateEnabled || !IsProgramUpdateChecked)
                    && (!IsDatabaseUpdateEnabled || !IsDatabaseUpdateChecked);
            }
        }

        private bool isProgramUpdateChecked = true;

        /// <summary>
        /// Gets or sets a value indicating whether [is program update checked].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is program update checked]; otherwise, <c>false</c>.
        /// </value>
        public bool IsProgramUpdateChecked
        {
            get { return isProgramUpdateChecked; }
            set
            {
                isProgramUpdateChecked = value;
                OnPropertyChanged(() => IsProgramUpdateChecked);

                IsUpdateDisabled = (!IsProgramUpdateEnabled || !IsProgramUpdateChecked)
                    && (!IsDatabaseUpdateEnabled || !IsDatabaseUpdateChecked);
            }
        }

        private bool isDatabaseUpdateEnabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether [is data update enabled].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is data update enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDatabaseUpdateEnabled
        {
            get { return isDatabaseUpdateEnabled; }
            set
            {
                isDatabaseUpdateEnabled = value;
                OnPropertyChanged(() => IsDatabaseUpdateEnabled);

                IsUpdateDisabled = (!IsProgramUpdateEnabled || !IsProgramUpdateChecked)
                    && (!IsDatabaseUpdateEnabled || !IsDatabaseUpdateChecked);
            }
        }

        private bool isDatabaseUpdateChecked = true;

        /// <summary>
        /// Gets or sets a value indicating whether [is data update checked].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is data update checked]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDatabaseUpdateChecked
        {
            get { return isDatabaseUpdateChecked; }
            set
            {
                isDatabaseUpdateChecked = value;
                OnPropertyChanged(() => IsDatabaseUpdateChecked);

                IsUpdateDisabled = (!IsProgramUpdateEnabled || !IsProgramUpdateChecked)
                    && (!IsDatabaseUpdateEnabled || !IsDatabaseUpdateChecked);
            }
        }

        /// <summary>
        /// Gets or sets the progress percentage.
        /// </summary>
        /// <value>The progress percentage.</value>
        public double ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                progressPercentage = value;
                OnPropertyChanged(() => ProgressPercentage);
            }
        }

        /// <summary>
        /// Gets or sets the progress message.
        /// </summary>
        /// <value>The progress message.</value>
        public string ProgressMessage
        {
            get { return progressMessage; }
            set
            {
                progressMessage = value;
                OnPropertyChanged(() => ProgressMessage);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is update disabled].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is update disabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsUpdateDisabled
        {
            get { return isUpdateDisabled; }
            set
            {
                isUpdateDisabled = value;
                OnPropertyChanged(() => IsUpdateDisabled);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is update completed].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is update completed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsUpdateCompleted
        {
            get { return isUpdateCompleted; }
            set
            {
                isUpdateCompleted = value;
                OnPropertyChanged(() => IsUpdateCompleted);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [requires global refresh].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [requires global refresh]; otherwise, <c>false</c>.
        /// </value>
        public bool RequiresGlobalRefresh
        {
            get { return requiresGlobalRefresh; }
            set
            {
                requiresGlobalRefresh = value;
                OnPropertyChanged(() => RequiresGlobalRefresh);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is busy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is busy; otherwise, <c>false</c>.
        /// </value>
        public bool IsBusy
        {
            get { return thread != null && thread.IsAlive; }
        }

        #endregion

        #region --- CTORs ---

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineUpdateDialog"/> class.
        /// </summary>
        public OnlineUpdateDialog()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineUpdateDialog"/> class.
        /// used when showing this dialog after another instance has ended.
        /// </summary>
        /// <param name="updateDownloader">The update downloader.</param>
        public OnlineUpdateDialog(UpdateDownloader updateDownloader)
        {
            this.Title = Translator.TranslateString("dlgUpdateText");

            // A downloader passed in keeps packages already found, so this instance can install
            // without searching again.
            this.updateDownloader = (updateDownloader == null) ?
                OnlineUpdateService.CreateDownloader() : updateDownloader;
            this.updateDownloader.ProgressChanged += OnUpdateProgressChanged;

            this.globalSettings = BusinessAccess.GlobalSettingsFacade.GetGlobalSetting();
            this.userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();

            // Init update settings
            if (this.updateDownloader.HasPackages)
            {
                // Uses the parameter, not the field, so this branch is only reached with a
                // non-null downloader.
                SetUpdateTypes(updateDownloader.PackageTypes);
            }

            if (globalSettings.LastUpdate != null)
            {
                ProgressMessage = Translator.TranslateFormatted("lblUpdateDatumText", globalSettings.LastUpdate.Value.ToLongDateString());
            }

            onlineUpdateService = new OnlineUpdateService();
            onlineUpdateService.Completed += OnUpdateSearchCompleted;

            // Runs on every dialog construction; it returns early when the user chose to skip this
            // version's news.
            OnlineUpdateService.ShowUpdateMessages();
        }

        #endregion

        #region --- Overridden methods ---

        /// <summary>
        /// Executes actions when the dialog gets confirmed.
        /// </summary>
        protected override void OnDialogConfirmed()
        {
            // Locks the checkboxes during the run; ProcessUpdates or the search completion unlocks
            // them again.
            ProgressMessage = string.Empty;
            IsUpdateDisabled = true;
            IsProgramUpdateEnabled = false;
            IsDatabaseUpdateEnabled = false;
            IsUpdateCompleted = false;

            // Packages found earlier are installed directly; otherwise a search runs first and its
            // completion calls DoUpdates.
            if (updateDownloader.HasPackages)
            {
                DoUpdates();
            }
            else
            {
                ProgressMessage = Translator.TranslateString("lblUpdateSucheText");
                onlineUpdateService.Check();
            }
        }

        /// <summary>
        /// Executes actions when the dialog gets canceled.
        /// </summary>
        protected override void OnDialogCanceled()
        {
            // Cancel first stops a running search, then a running install, and closes the dialog
            // only when nothing is running.
            if (onlineUpdateService.IsBusy)
            {
                onlineUpdateService.Cancel();
            }
            else if (IsBusy)
            {
                Cancel();
            }
            else
            {
                base.OnDialogCanceled();
            }
        }

        /// <summary>
        /// Executes actions when the dialog gets closed.
        /// </summary>
        protected override void OnDialogClosed()
        {
            // Both cancels are no-ops when idle, so closing always stops background work before
            // the reload below.
            onlineUpdateService.Cancel();
            Cancel();

            // If there was an update run, any loaded data should be refreshed.
            if (RequiresGlobalRefresh)
            {
                // The reload runs on the UI thread after closing, so the wait cursor is shown for
                // its duration.
                using (MouseStateIndicator.Wait)
                {
                    BusinessAccess.ReloadProject();
                    SendGlobalUpdateEvents();
                }
            }

            base.OnDialogClosed();
        }
        #endregion

        #region --- Methods ---

        private void DoUpdates()
        {
            // Captured on the UI thread before the worker starts, so the worker can marshal error
            // messages back to it.
            dispatcher = new WpfDispatcher(Dispatcher.CurrentDispatcher);

            thread = new Thread(ProcessUpdates);
            // A background thread does not keep the process alive if the app exits mid-update.
            thread.IsBackground = true;
            thread.Start();
        }

        private void ProcessUpdates()
        {
            try
            {
                // Reads the checkbox state from the worker thread; the checkboxes were locked in
                // OnDialogConfirmed, so the state cannot change during the run.
                UpdateType types = GetUpdateTypes();

                updateDownloader.VersionInfo = OnlineUpdateService.GetVersionInfo();
                IList<UpdateFileInformation> fileInfos = updateDownloader.DownloadAll(types);

                // No files downloaded means nothing to install, and no global refresh is flagged.
                if (fileInfos.Count == 0)
                {
                    ProgressMessage = Translator.TranslateString("lblUpdateKeineText");
                    return;
                }

                // Pending updates are persisted before installing, since installation works from
                // the saved settings.
                SavePendingUpdates(fileInfos);
                BusinessAccess.InstallUpdates(OnUpdateProgressChanged);

                // set a signal for refreshing everything on closing the dialog
                RequiresGlobalRefresh = true;
                IsUpdateCompleted = true;
            }
            catch (Exception exception)
            {
                string errorMessage = string.Empty;

                ProgressMessage = Translator.TranslateString("lblUpdateAbbruchText");
                ProgressPercentage = 0;

                // Exact type checks: a subclass of WebException is rethrown rather than reported
                // as a connection error.
                if (exception.GetType() == typeof(WebException))
                {
                    errorMessage = "lblUpdateVerbindungText";

                    dispatcher.Invoke(() => BusinessAccess.MessageDispatcher.TriggerErrorMessage(errorMessage, exception.Message, false));
                }
                else if (exception.GetType() != typeof(ThreadAbortException))
                {
                    // Rethrows other errors on a background thread, which terminates the process.
                    throw;
                }
            }
            finally
            {
                // unlocks the checkboxes
                IsProgramUpdateEnabled = true;
                IsDatabaseUpdateEnabled = true;
            }
        }

        private void SetUpdateTypes(UpdateType types)
        {
            // Each checkbox is enabled and checked only when the server offers a matching package
            // type.
            IsProgramUpdateEnabled = types.Contains(UpdateType.SoftwareUpdate) || types.Contains(UpdateType.DocumentUpdate);
            IsProgramUpdateChecked = IsProgramUpdateEnabled;

            IsDatabaseUpdateEnabled = types.Contains(UpdateType.DatabaseUpdate)
                || types.Contains(UpdateType.ConsumptionData)
                || types.Contains(UpdateType.WeatherData);
            IsDatabaseUpdateChecked = IsDatabaseUpdateEnabled;
        }

        private void SavePendingUpdates(IList<UpdateFileInformation> fileInfos)
        {
            globalSettings.PendingUpdates = new NotifyingArrayList<UpdateFileInformation>(fileInfos);
            
            BusinessAccess.GlobalSettingsFacade.SaveGlobalSettings(globalSettings);
        }

        private UpdateType GetUpdateTypes()
        {
            // Starts empty; if neither box is checked, nothing is requested.
            UpdateType types = (UpdateType)0;

            if (IsProgramUpdateChecked)
            {
                types |= UpdateType.SoftwareUpdate | UpdateType.DocumentUpdate;

                // The news document is only requested when no message file is recorded yet.
                if (String.IsNullOrEmpty(globalSettings.UpdateMessageFile))
                {
                    types |= UpdateType.UpdateMessage;
                }
            }

            if (IsDatabaseUpdateChecked)
            {
                types |= UpdateType.DatabaseUpdate
                    | UpdateType.ConsumptionData
                    | UpdateType.WeatherData;
            }

            return types;
        }

        private void SendGlobalUpdateEvents()
        {
            // trigger identical events for all objects
            BusinessAccess.EventModel.TriggerModulesChanged();
            // All entity kinds are signalled, since an update may have replaced any of the loaded
            // data.
            BusinessAccess.EventModel.TriggerModuleManufacturerChanged();
            BusinessAccess.EventModel.TriggerInvertersChanged();
            BusinessAccess.EventModel.TriggerLocationsChanged();
            BusinessAccess.EventModel.TriggerPowerGridsChanged();
            BusinessAccess.EventModel.TriggerLoadProfilesChanged();
        }

        private void Cancel()
        {
            if (IsBusy)
            {
                // Aborting interrupts wherever the worker is; ProcessUpdates swallows the
                // ThreadAbortException and its finally block re-enables the checkboxes.
                thread.Abort();
            }
        }
        #endregion

        #region --- Events ---

        private void OnUpdateSearchCompleted(object sender, OnlineUpdateService.UpdateResultArgs e)
        {
            // A null downloader is the signal of an aborted search.
            if (e.Downloader == null)
            {
                ProgressMessage = Translator.TranslateString("lblUpdateAbbruchText");
                ProgressPercentage = 0;
                IsProgramUpdateEnabled = true;
                IsDatabaseUpdateEnabled = true;
                
                return;                                    
            }

            // Delivered on the UI thread, so DoUpdates captures the correct dispatcher.
            if (e.Downloader.HasPackages)
            {
                DoUpdates();
            }
            else
            {
                IsUpdateCompleted = true;
                ProgressMessage = Translator.TranslateString("lblUpdateKeineText");
            }
        }

        private void OnUpdateProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressPercentage = e.ProgressPercentage;
            // UserState must be set by the progress source, or ToString throws.
            ProgressMessage = e.UserState.ToString();
        }
        #endregion
    }
}
