/*
 * Runs the application's main window: the constructor hooks window closing, command bindings,
 * language handling and the title model, and Run builds the recent-projects menu, applies the
 * saved language, shows the window and then opens CurProjectPath or a new project. Creating,
 * opening and closing all go through BusinessAccess.ProjectFacade and end in
 * SetCurrentActiveProject or SafeCloseProject, which attach or tear down the workbench and Title.
 * A UserAbortException raised from the unsaved-changes prompt stops the whole action. The isOpen
 * flag, Project, CurProjectPath and the recent-menu position are shared by these handlers, and Run
 * must come before any recent-list refresh.
 */
using System;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using BraveVex.Dialogs;

using EvbeZa.DataExchange;
using EvbeZa.DataExchange.TransferOperations;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.CustomAdapters;
using BraveVex.ApplicationState;
using BraveVex.Commands;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Controllers
{
    using System.Collections.Generic;
    using System.IO;

    using RENMENO.EvbeZa.Business.ProjectValidation;

    using BraveVex.Models;
    using BraveVex.Workbench;

    using Application = System.Windows.Application;

    /// <summary>
    /// Owns one MainWindow for its lifetime; the window's Closing event is what finally disposes
    /// this controller and shuts the application down.
    /// </summary>
    public class MainController : BaseController
    {
        #region Fields
        
        /// <summary>
        /// Parent menu of the recent-projects placeholder; it stays null until Run sets it, so
        /// RefreshRecentProjectList cannot work before Run.
        /// </summary>
        private MenuItem recentProjectsParentMenu;
        /// <summary>
        /// Position the placeholder held in its parent; the recent block (separator, entries,
        /// separator) is always inserted starting at this index.
        /// </summary>
        private int recentProjectsMenuIndex;
        
        /// <summary>
        /// True from SetCurrentActiveProject until SafeCloseProject; when set, new, open and window
        /// close first run the save prompt.
        /// </summary>
        private bool isOpen;
        
        /// <summary>
        /// Both filters are built once in the constructor from the translations current at that
        /// time, so a later language change does not alter them.
        /// </summary>
        private readonly string projectFileFilter;
        private readonly string oldProjectFileFilter;
        
        /// <summary>
        /// Replaced with a new ExpertViewWorkbench each time a project becomes active and set to
        /// null by DisposeWorkbench; the Show* tab commands cast it back to ExpertViewWorkbench.
        /// </summary>
        private IWorkbenchModel projectWorkbench;
        
        private LanguageController LanguageController;
        private OnlineUpdateService onlineUpdateService;
        
        #endregion
        
        #region Properties
        
        #region Controller
        
        /// <summary>
        /// The window handed to the constructor; only this class sets it.
        /// </summary>
        public MainWindow Main
        {
            get; private set;
        }
        
        /// <summary>
        /// File that plain Save writes to; empty or null makes Save go through SaveProjectAs. It
        /// can be set before Run to open a file at start-up, and SafeCloseProject empties it.
        /// </summary>
        public string CurProjectPath
        {
            get;
            set;
        }
        #endregion

        #region Models
        
        public ProjectPresentationAdapter Project
        {
            get;
            set;
        }
        
        /// <summary>
        /// Kept as the window's DataContext rather than in a field, so the window's bindings and
        /// this controller share the same instance.
        /// </summary>
        public MainTitleIndicatorModel Title
        {
            get
            {
                return (MainTitleIndicatorModel)Main.DataContext;
            }
            set
            {
                Main.DataContext = value;
            }
        }

        #endregion

        #region Views

        /// <summary>
        /// The window that BaseController works with is the main window itself.
        /// </summary>
        public override Window Window
        {
            get { return Main; }
        }

        #endregion
        
        #endregion

        /// <summary>
        /// Detaches the language and closing handlers so neither source keeps calling this
        /// controller; MainClosingEventHandler calls this after the project is closed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            
            this.LanguageController.Dispose();
            
            TranslationManager.LanguageChanged -= this.TranslationManagerLanguageChanged;
            Main.Closing -= MainClosingEventHandler;

            this.Title.Dispose();
        }

        /// <summary>
        /// Order matters here: the title model needs the language subscription already in place,
        /// and the file filters read TranslationManager when built.
        /// </summary>
        public MainController(MainWindow main)
        {
            Main = main;
            Main.Closing += MainClosingEventHandler;
            
            Slider slider = new Slider(); // just to ensure that layouts are initialized
            // Completed fires only after Run calls Check, and only when auto update is enabled in
            // the user settings.
            this.onlineUpdateService = new OnlineUpdateService();
            this.onlineUpdateService.Completed += this.OnOnlineUpdateServiceCompleted;

            CommandHandler.ManagedUIElements.Add(main);
            SetCommandBindings();
            
            this.LanguageController = new LanguageController();
            this.LanguageController.AttachView(Main.LanguagesAsMenuView);
            
            TranslationManager.LanguageChanged += this.TranslationManagerLanguageChanged;
            
            Title = new MainTitleIndicatorModel(BusinessAccess.ProjectFacade);
            
            // OpenFileDialog filters pair a description with a pattern separated by '|', so this
            // gives e.g. "<label> (*.sdp2)|*.sdp2"; OpenProject joins both filters into one
            // two-entry filter.
            this.projectFileFilter = string.Format("{0} (*.sdp2)|*.sdp2", TranslationManager.TranslateString("lblProjekt20Text"));
            this.oldProjectFileFilter = string.Format("{0} (*.sdpr)|*.sdpr", TranslationManager.TranslateString("lblProjekt1xText"));
        }
        
        /// <summary>
        /// Each Register call binds a command to an optional can-execute predicate and an action.
        /// Save and SaveAs need a project whose Validate() reports no errors, while the
        /// installation tab demands a result with Count of zero, a stricter test.
        /// </summary>
        private void SetCommandBindings()
        {
            CommandHandler.Register(ApplicationCommands.New, NewProject);
            CommandHandler.Register(ApplicationCommands.Open, OpenProject);
            CommandHandler.Register(ApplicationCommands.Save, () => (Project != null) && !Project.Validate().HasErrors, SaveProject);
            CommandHandler.Register(ApplicationCommands.SaveAs, () => (Project != null) && !Project.Validate().HasErrors, SaveProjectAs);
            CommandHandler.Register(ApplicationCommands.Close, () => (Project != null), CloseProject);
            CommandHandler.Register(ApplicationCommands.Print, () => (Project != null), () => { new Dialogs.PrintDialog(true).RunOnce(); });
            CommandHandler.Register(GeneralCommands.ShowPdfDialog, () => (Project != null), () => { new Dialogs.PrintDialog(false).RunOnce(); });
            CommandHandler.Register(GeneralCommands.ShutDown, ExitApplication);
            
            CommandHandler.Register<string>(ProjectCommands.OpenRecentProject, (x) => true, OpenRecentProject);
            
            // The tab commands are enabled only while Project is set, which holds only between
            // SetCurrentActiveProject and SafeCloseProject, the same span in which a workbench is
            // attached.
            CommandHandler.Register(WorkbenchCommands.ShowSettings, () => (Project != null), () => (projectWorkbench as ExpertViewWorkbench).SelectedTabItem = ExpertViewWorkbench.ProjectTabs.Settings);
            CommandHandler.Register(WorkbenchCommands.ShowInstallation, () => (Project != null) && (Project.Validate().Count == 0), () => (projectWorkbench as ExpertViewWorkbench).SelectedTabItem = ExpertViewWorkbench.ProjectTabs.Installation);
            CommandHandler.Register(WorkbenchCommands.ShowCableLosses, () => (Project != null) && Project.HasAnySubinstallation(), () => (projectWorkbench as ExpertViewWorkbench).SelectedTabItem = ExpertViewWorkbench.ProjectTabs.CableLosses);
            CommandHandler.Register(WorkbenchCommands.ShowConsumption, () => (Project != null) && Project.HasAnySubinstallation(), () => (projectWorkbench as ExpertViewWorkbench).SelectedTabItem = ExpertViewWorkbench.ProjectTabs.Consumption);
            CommandHandler.Register(WorkbenchCommands.ShowResults, () => (Project != null) && Project.HasAnySubinstallation(), () => (projectWorkbench as ExpertViewWorkbench).SelectedTabItem = ExpertViewWorkbench.ProjectTabs.Results);

            CommandHandler.Register(ProjectCommands.ShowResultValues, () => (Project != null), () => { new SelectResultValuesDialog(Project).RunOnce(); });
            CommandHandler.Register(ProjectCommands.ShowInvCategories, () => (Project != null), () => { new InverterCategoriesDialog().RunOnce(); });
            
            CommandHandler.Register(GeneralCommands.ShowUpdateDialog, () => { new OnlineUpdateDialog().RunOnce(); });
            // Enabled only when the ancestor data folder and the parameter file that
            // ImportAncestorData reads from it both exist.
            CommandHandler.Register(GeneralCommands.Import15xData, () => Directory.Exists(Tools.GetAncestorDataPath()) && File.Exists(Path.Combine(Tools.GetAncestorDataPath(), "daten_xs99")), ImportAncestorData);
            CommandHandler.Register(GeneralCommands.ImportUserData, ImportUserData);
            CommandHandler.Register(GeneralCommands.ExportUserData, ExportUserData);
            CommandHandler.Register(GeneralCommands.ShowModuleManager, () => { new ManageModuleTypesDialog().RunOnce(); });
            CommandHandler.Register(GeneralCommands.ShowSettings, RunSettings);
            
            CommandHandler.Register(HelpCommands.ShowLicense, () => { new LicenceDialog().RunOnce(); });
            CommandHandler.Register(ApplicationCommands.Help, ShowHelp);
            CommandHandler.Register(HelpCommands.About, () => { new AboutDialog().RunOnce(); });
            // The command parameter itself is handed to Process.Start; a null or empty parameter
            // keeps the command disabled.
            CommandHandler.Register<string>(HelpCommands.RENMENOOnline, x => !String.IsNullOrEmpty(x), x => Process.Start(x));
            
            // Enabled only when the generator's parent subproject has at least one configured
            // generator. The action estimates a power factor, may let the user replace it, asks
            // for a proposition with that factor, shows the matrix and applies a layout only if
            // one was selected.
            CommandHandler.Register<GeneratorPresentationAdapter>(SubprojectCommands.ShowModulesMatrix, (generator) => (generator != null) && ((SubprojectPresentationAdapter)generator.Parent).Generators.Any(x => x.IsConfigured), (generator) =>
                                                                                                                                                {
                                                                                                                                                    var subproject = ((SubprojectPresentationAdapter)generator.Parent);
                                                                                                                                                    var project = ((ProjectPresentationAdapter)subproject.Parent);

                                                                                                                                                    var estimatedPowerFactor = BusinessAccess.ProjectOperations.GetEstimatedPowerFactor(subproject);
                                                                                                                                                    
                                                                                                                                                    // The user may override the estimate only when the
                                                                                                                                                    // project does not demand the default factor and
                                                                                                                                                    // both IsVDEARN4105Available and UsesVDEARN4105 are
                                                                                                                                                    // true; without a parent project the estimate is
                                                                                                                                                    // used unchanged.
                                                                                                                                                    if((project != null) && project.DemandsDefaultPowerFactor == false)
                                                                                                                                                    {
                                                                                                                                                        if (project.IsVDEARN4105Available && project.UsesVDEARN4105)
                                                                                                                                                        {
                                                                                                                                                            var powerFactorDialog = new PowerFactorDialog(estimatedPowerFactor);
                                                                                                                                                            powerFactorDialog.RunOnce();

                                                                                                                                                            // Whatever PowerFactor the dialog holds after it
                                                                                                                                                            // closes replaces the estimate.
                                                                                                                                                            estimatedPowerFactor = powerFactorDialog.PowerFactor;
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                    
                                                                                                                                                    var proposition = BusinessAccess.GetSubprojectProposition(subproject.KeepAliveToken, estimatedPowerFactor);
                                                                                                                                                    
                                                                                                                                                    var matrixDialog = new GeneratorMatrixDialog(proposition, generator);
                                                                                                                                                    matrixDialog.RunOnce();
                                                                                                                                                    
                                                                                                                                                    // Closing the matrix dialog without a selection
                                                                                                                                                    // leaves the subproject as it was.
                                                                                                                                                    if (matrixDialog.SelectedSubprojectLayout != null)
                                                                                                                                                    {
                                                                                                                                                        proposition.ApplySubprojectLayout(matrixDialog.SelectedSubprojectLayout);
                                                                                                                                                    }
                                                                                                                                                });	

            // Disabled when no subinstallation is given or it has no inverter, so the dialog
            // always receives an inverter.
            CommandHandler.Register<SubinstallationPresentationAdapter>(SubinstallationCommands.ShowInverterInfoDialog, x => x != null && x.Inverter != null, x => new InverterInfoDialog(x.Inverter).RunOnce());
        }
        
        /// <summary>
        /// Captures and removes the recent-projects placeholder first, because
        /// RefreshRecentProjectList needs its parent and index. The saved language is applied
        /// before the window is shown, and the update check runs last; its result arrives in
        /// OnOnlineUpdateServiceCompleted.
        /// </summary>
        public Window Run()
        {
            // E.g. if the placeholder sits at index 3 of its parent, 3 is stored, the placeholder
            // is removed and the recent block is later inserted at index 3.
            recentProjectsParentMenu = Main.mRecentProjects.Parent as MenuItem;
            recentProjectsMenuIndex = recentProjectsParentMenu.Items.IndexOf(Main.mRecentProjects);
            recentProjectsParentMenu.Items.Remove(Main.mRecentProjects);
            
            RefreshRecentProjectList();
            
            var settings = BusinessAccess.UserSettingsFacade.GetUserSetting();
            // An empty saved language leaves the translation manager on whatever language it
            // already has.
            if(string.IsNullOrEmpty(settings.CurrentLanguage) == false)
                TranslationManager.CurrentLanguage = new System.Globalization.CultureInfo(settings.CurrentLanguage);
            
            Main.Show();
    
            if (!string.IsNullOrEmpty(CurProjectPath))
                OpenProject(CurProjectPath);
            else NewProject();
    
            if (settings.IsAutoUpdateActive)
                this.onlineUpdateService.Check();
            
            return Main;
        }
        
        /// <summary>
        /// Reads the parameter and database files from the ancestor data folder while a wait
        /// indicator covers the window; the using block removes the indicator even when the import
        /// throws. Only DataExchangeException is turned into a message, so other exceptions leave
        /// this method.
        /// </summary>
        public void ImportAncestorData()
        {
            try
            {
                var pathParam = Path.Combine(Tools.GetAncestorDataPath(), "daten_xs99");
                var pathDatabase = Path.Combine(Tools.GetAncestorDataPath(), "daten_xs98");
                
                DataTransferResult result;
                var infoMsg = TranslationManager.TranslateString("txtImportWarten");
                using(new WindowStateIndicator(Main, infoMsg))
                {
                    result = BusinessAccess.ImportAncestorData(pathParam, pathDatabase);
                }
                // Only module and manufacturer counts are reported here; they become the arguments
                // of the success message.
                ShowImportExportResults("FehlerTxt45", "FehlerTxt44", result.ModulesTransfered, result.ManufacturersTransfered);
            }
            catch(DataExchangeException)
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage("FehlerTxt49", false);
            }
        }
        
        /// <summary>
        /// Cancelling the file dialog does nothing. Any exception during the import is reported
        /// with one fixed error message, whatever its cause.
        /// </summary>
        public void ImportUserData()
        {
            var ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.InitialDirectory = BusinessAccess.Session.SelectedFileDialogPath;
            ofd.Filter = string.Format("{0}|*.sdud", TranslationManager.TranslateString("lblImportExportFilterText"));
            ofd.Title = TranslationManager.TranslateString("dlgImportSD2Text");
            
            if (ofd.ShowDialog() == true)
            {
                try
                {
                    // Stores the chosen file name as the starting point for the next file dialog.
                    BusinessAccess.Session.SelectedFileDialogPath = ofd.FileName;
                    
                    DataTransferResult importResult;
                    var infoMsg = TranslationManager.TranslateString("txtImportWarten");
                    using(new WindowStateIndicator(Main, infoMsg))
                    {
                        importResult = BusinessAccess.ImportUserData(ofd.FileName);
                    }
                    ShowImportExportResults("FehlerTxt46", "FehlerTxt44", importResult);
                }
                catch (Exception)
                {
                    BusinessAccess.MessageDispatcher.TriggerErrorMessage("FehlerTxt48", false);
                }
            }
        }
        
        /// <summary>
        /// Same flow as ImportUserData but writing a file; any exception is reported with one fixed
        /// error message.
        /// </summary>
        public void ExportUserData()
        {
            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.InitialDirectory = BusinessAccess.Session.SelectedFileDialogPath;
            sfd.Filter = string.Format("{0}|*.sdud", TranslationManager.TranslateString("lblImportExportFilterText"));
            sfd.Title = TranslationManager.TranslateString("dlgExportSD2Text");
            
            if (sfd.ShowDialog() == true)
            {
                try
                {
                    BusinessAccess.Session.SelectedFileDialogPath = sfd.FileName;
                    
                    DataTransferResult exportResult;
                    var infoMsg = TranslationManager.TranslateString("txtExportWarten");
                    using(new WindowStateIndicator(Main, infoMsg))
                    {
                        exportResult = BusinessAccess.ExportUserData(sfd.FileName);
                        if (exportResult.ItemsTransfered == 0)    //if no data was exported but the file was created
                            File.Delete(sfd.FileName);			  //delete it again!
                    }
                    ShowImportExportResults("FehlerTxt47", "FehlerTxt43", exportResult);
                }
                catch (Exception)
                {
                    BusinessAccess.MessageDispatcher.TriggerErrorMessage("FehlerTxt49", false);
                }
            }
        }
        
        /// <summary>
        /// Reports modules, manufacturers and locations, in that order, as message arguments.
        /// </summary>
        private void ShowImportExportResults(string successMsg, string errorMsg, DataTransferResult result)
        {
            ShowImportExportResults(successMsg, errorMsg, result.ModulesTransfered, result.ManufacturersTransfered, result.LocationsTransfered);
        }
        
        /// <summary>
        /// Each value is unboxed as int, so only boxed ints may be passed. E.g. (0, 2, 0) counts as
        /// success and all three numbers go into the message; (0, 0, 0) or no values at all show
        /// the error key instead.
        /// </summary>
        private void ShowImportExportResults(string successMsg, string errorMsg, params object[] results)
        {
            if (results.Any(value => (int)value > 0))
            {
                BusinessAccess.MessageDispatcher.TriggerInformationMessage(new TranslationKey(successMsg, results), true);
            }
            else
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(errorMsg, false);
            }
        }
        
        /// <summary>
        /// Rebuilds the recent menu from the saved settings and raises the settings-changed event
        /// once the dialog closes, whatever the user did in it.
        /// </summary>
        public void RunSettings()
        {
            var dialog = new UserSettingsDialog();
            dialog.RunOnce();
            
            RefreshRecentProjectList();
			BusinessAccess.EventModel.TriggerUserSettingsChanged();
        }
        
        /// <summary>
        /// Picks the manual by the current language's two-letter code, e.g. a German culture gives
        /// "manual_de.pdf" in the documentation folder. Any exception from Process.Start, such as a
        /// missing file, becomes an error message.
        /// </summary>
        public void ShowHelp()
        {
            var pdfFile = string.Format("manual_{0}.pdf", TranslationManager.CurrentLanguage.TwoLetterISOLanguageName);
            var pdfPath = Path.Combine(Tools.GetDocumentationPath(), pdfFile);
            
            try
            {
                Process.Start(pdfPath);
            }
            catch
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage("FehlerTxt20", false);
            }
        }
        
        private void SetCurrentActiveProject()
        {
            SetCurrentActiveProject(false);
        }
        
        /// <summary>
        /// Reads the project back from the facade after it was created or loaded, builds its
        /// workbench, hands it to the title and marks the controller open. Clearing the dirty flag
        /// last keeps a just opened or created project from triggering the save prompt in
        /// SafeCloseProject.
        /// </summary>
        private void SetCurrentActiveProject(bool setSelection)
        {
            Project = BusinessAccess.ProjectFacade.GetProject();
            
            AttachProjectToWorkbench(setSelection);
            Title.Project = Project;
            
            isOpen = true;
            BusinessAccess.ProjectFacade.IsProjectDirty = false;
        }
        
        /// <summary>
        /// Each call builds a new workbench for the current Project and places it in the window's
        /// socket, replacing what was there.
        /// </summary>
        private void AttachProjectToWorkbench(bool setSelection)
        {
            projectWorkbench = new ExpertViewWorkbench(Project);
            Main.projectWorkbenchSocket.Content = projectWorkbench;
        }
        
        /// <summary>
        /// Disposes the workbench if it implements IDisposable and empties the socket, then forces
        /// a garbage collection and processes pending Windows Forms messages before the caller
        /// continues.
        /// </summary>
        private void DisposeWorkbench()
        {
            if (projectWorkbench is IDisposable)
                (projectWorkbench as IDisposable).Dispose();
            
            Main.projectWorkbenchSocket.Content = null;
            projectWorkbench = null;
            
            GC.Collect();
            System.Windows.Forms.Application.DoEvents();
        }
        
        /// <summary>
        /// Closes an open project first; if the user aborts the save prompt the old project stays
        /// open and no new one is made. Exceptions other than UserAbortException leave this method.
        /// </summary>
        public void NewProject()
        {
            try
            {
                if (isOpen)
                    SafeCloseProject();
                
                using (MouseStateIndicator.Wait)
                {
                    BusinessAccess.ProjectFacade.NewProject();
                    SetCurrentActiveProject();
                }
            }
            catch (UserAbortException)
            {
                // ignore if user deliberately aborts action
            }
        }
        
        /// <summary>
        /// The .sdp2 entry comes first in the filter, so it is the dialog's default; cancelling
        /// leaves everything unchanged.
        /// </summary>
        public void OpenProject()
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.InitialDirectory = BusinessAccess.Session.SelectedFileDialogPath;
            
            var filter = projectFileFilter + '|' + oldProjectFileFilter;
            
            ofd.Filter = filter;
            if(ofd.ShowDialog() == true)
            {
                BusinessAccess.Session.SelectedFileDialogPath = ofd.FileName;
                OpenProject(ofd.FileName);
            }
        }
        
        /// <summary>
        /// The current project is closed before the new file is validated, so a file that fails
        /// validation or is declined leaves no project open. Unreadable data is reported with the
        /// path as message argument.
        /// </summary>
        public void OpenProject(string path)
        {
            try
            {
                if (isOpen)
                    SafeCloseProject();
                
                if (ProjectValidates(path) == true)
                {
                    var loadingIndicatorMsg = TranslationManager.TranslateString("FehlerTxt55");
                    using(new WindowStateIndicator(Main, loadingIndicatorMsg))
                    {
                        BusinessAccess.ProjectFacade.LoadProject(path);
                        // A path without ".sdp2" leaves CurProjectPath untouched; when
                        // SafeCloseProject has just emptied it, the next Save goes through
                        // SaveProjectAs.
                        if (path.Contains(".sdp2"))
                            CurProjectPath = path;
                        
                        SetCurrentActiveProject(true);
                        // Runs only after loading succeeded, so a failed load never enters the
                        // recent list.
                        AddProjectToRecentProjectsList(path);
                    }
                }
            }
            catch (UserAbortException)
            {
                // ignore if user deliberately aborts action
            }
            catch(InvalidDataException)
            {
                var key = new TranslationKey("FehlerTxt13", path);
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(key, false);
            }
        }
        
        /// <summary>
        /// Any message in error state is shown and the file is rejected. Otherwise every remaining
        /// message needs the user's confirmation, and the first one declined rejects the file; no
        /// messages at all means the file is accepted.
        /// </summary>
        private bool ProjectValidates(string path)
        {
            using (MouseStateIndicator.Wait)
            {
                IList<ValidationMessage> messages = BusinessAccess.ProjectFacade.ValidateProject(path);
                
                if (messages.Any(x => x.State == ValidationState.Error))
                {
                    var message = messages.Single(x => x.State == ValidationState.Error);
                    BusinessAccess.MessageDispatcher.TriggerErrorMessage(message.Message, false);
                    return false;
                }
                else
                {
                    foreach (var message in messages)
                    {
                        bool userDecision = false;
                        // The lambda sets the local flag and it is read right after the call
                        // returns, so only a confirmation given during this call counts.
                        BusinessAccess.MessageDispatcher.TriggerUserConfirmation(message.Message, () => userDecision = true, false);
                        if (!userDecision)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }
        
        /// <summary>
        /// A path that no longer exists is reported, removed from the saved recent list and dropped
        /// from the menu instead of being opened.
        /// </summary>
        public void OpenRecentProject(string path)
        {
            if (File.Exists(path))
                OpenProject(path);
            else
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(new TranslationKey("FehlerTxt2", path), false);
                
                var userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();
                userSettings.RecentProjects.Remove(path);
                BusinessAccess.UserSettingsFacade.SaveUserSetting(userSettings);
                
                RefreshRecentProjectList();
            }
        }
        
        /// <summary>
        /// Without a known file the user is asked for one through SaveProjectAs.
        /// </summary>
        public void SaveProject()
        {
            if(string.IsNullOrEmpty(CurProjectPath) == false)
                SaveProject(CurProjectPath);
            else SaveProjectAs();
        }
        
        /// <summary>
        /// After saving, the path becomes the current file and moves to the newest place in the
        /// recent list; exceptions from the facade leave this method.
        /// </summary>
        public void SaveProject(string path)
        {
            using (MouseStateIndicator.Wait)
            {
                BusinessAccess.ProjectFacade.SaveProject(path);
                CurProjectPath = path;
                AddProjectToRecentProjectsList(path);
            }
        }
        
        /// <summary>
        /// Suggests the project name plus ".sdp2", made valid by Tools.GetValidPath, when there is
        /// no current file, otherwise the current file name. Cancelling saves nothing, which
        /// SafeCloseProject then sees as a still dirty project.
        /// </summary>
        public void SaveProjectAs()
        {
            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.InitialDirectory = BusinessAccess.Session.SelectedFileDialogPath;
            
            var filter = projectFileFilter;
            sfd.Filter = filter;
            
            if (CurProjectPath.IsNullOrEmpty())
                sfd.FileName = Tools.GetValidPath(Project.Name + ".sdp2");
            else sfd.FileName = Path.GetFileName(CurProjectPath);
            
            if (sfd.ShowDialog() == true)
            {
                // Only the folder is remembered here, whereas the import and export dialogs store
                // the full file name.
                BusinessAccess.Session.SelectedFileDialogPath = Path.GetDirectoryName(sfd.FileName);
                SaveProject(sfd.FileName);
            }
        }
        
        /// <summary>
        /// Closing from the command swallows the user's abort, leaving the project open.
        /// </summary>
        public void CloseProject()
        {
            try
            {
                SafeCloseProject();
            }
            catch (UserAbortException)
            {
                // ignore if user deliberately aborts action
            }
        }
        
        /// <summary>
        /// With unsaved changes the user is asked first; the accept action saves and throws
        /// UserAbortException if the project is still dirty, e.g. when Save As was cancelled, and
        /// callers catch it to stop. The workbench is torn down before the facade clears the
        /// project and Project is disposed, then title, path and isOpen are reset.
        /// </summary>
        private void SafeCloseProject()
        {
            if (BusinessAccess.ProjectFacade.IsProjectDirty)
            {
                BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt30", () => { SaveProject(); if (BusinessAccess.ProjectFacade.IsProjectDirty) throw new UserAbortException(); }, true, false);
            }
            
            using (MouseStateIndicator.Wait)
            {
                DisposeWorkbench();
                BusinessAccess.ProjectFacade.ClearProject();
                
                this.Project.Dispose();
                this.Project = null;
                
                Title.Project = null;
                
                CurProjectPath = string.Empty;
                isOpen = false;
            }
        }
        
        /// <summary>
        /// Closing raises the window's Closing event, so the save prompt and shutdown run in
        /// MainClosingEventHandler.
        /// </summary>
        public void ExitApplication()
        {
            Main.Close();
        }

        /// <summary>
        /// Moves the path to the end, which is the newest place, and drops the oldest entry at
        /// index 0 when over the limit. E.g. limit 4 and [a,b,c,d]: adding e gives [b,c,d,e],
        /// adding b gives [a,c,d,b]. Only one entry is dropped per call.
        /// </summary>
        private void AddProjectToRecentProjectsList(string path)
        {
            var userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();
            
            if(userSettings.RecentProjects.Contains(path))
                userSettings.RecentProjects.Remove(path);
            userSettings.RecentProjects.Add(path);
            
            if(userSettings.RecentProjects.Count > userSettings.NumberOfRecentProjects)
                userSettings.RecentProjects.RemoveAt(0);
            
            BusinessAccess.UserSettingsFacade.SaveUserSetting(userSettings);
            
            RefreshRecentProjectList();
        }
        
        /// <summary>
        /// If a block exists at the stored index, it is removed from its opening separator through
        /// its closing one. A new block is then inserted newest first, numbered from 1 with an
        /// access-key underscore, e.g. saved [A,B,C] gives "_1 C", "_2 B", "_3 A".
        /// </summary>
        private void RefreshRecentProjectList()
        {
            var userSettings = BusinessAccess.UserSettingsFacade.GetUserSetting();
            
            if (recentProjectsParentMenu.Items[recentProjectsMenuIndex] is Separator)
            {
                recentProjectsParentMenu.Items.RemoveAt(recentProjectsMenuIndex);
                while(!(recentProjectsParentMenu.Items[recentProjectsMenuIndex] is Separator))
                    recentProjectsParentMenu.Items.RemoveAt(recentProjectsMenuIndex);
                recentProjectsParentMenu.Items.RemoveAt(recentProjectsMenuIndex);
            }
            
            
            if (userSettings.RecentProjects.Count > 0)
            {
                var i = recentProjectsMenuIndex;
                recentProjectsParentMenu.Items.Insert(i++, new Separator());

                for (int j = 1; j <= userSettings.RecentProjects.Count; ++j)
                {
                    var path = userSettings.RecentProjects[userSettings.RecentProjects.Count - j];
                    MenuItem currentMenu = new MenuItem();
                    // E.g. "C:\Work\Plan\roof.sdp2" is shown as "_1 C:\...\roof.sdp2"; the full
                    // path travels as the command parameter to OpenRecentProject.
                    currentMenu.Header = String.Format("_{0} {1}...\\{2}", j, Path.GetPathRoot(path), Path.GetFileName(path));
                    currentMenu.Command = ProjectCommands.OpenRecentProject;
                    currentMenu.CommandParameter = path;
                    recentProjectsParentMenu.Items.Insert(i++, currentMenu);
                }
                recentProjectsParentMenu.Items.Insert(i, new Separator());
            }
        }
        
        /// <summary>
        /// Mirrors the window layout for right-to-left cultures and restores left-to-right for all
        /// others.
        /// </summary>
        private void TranslationManagerLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            if (e.NewCultureInfo.TextInfo.IsRightToLeft)
            {
                Main.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                Main.FlowDirection = FlowDirection.LeftToRight;
            }
        }
        
        /// <summary>
        /// Closes an open project with the save prompt; an abort cancels the window close and
        /// leaves the controller alive. Otherwise the controller is disposed and the application
        /// shuts down with exit code 0.
        /// </summary>
        private void MainClosingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (isOpen)
                    SafeCloseProject();
                
                Dispose();

                Application.Current.Shutdown(0);
            }
            catch (UserAbortException)
            {
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// The update dialog appears only when the check produced a downloader with packages;
        /// otherwise the finished check shows nothing.
        /// </summary>
        private void OnOnlineUpdateServiceCompleted(object sender, OnlineUpdateService.UpdateResultArgs e)
        {
            if (e.Downloader != null && e.Downloader.HasPackages)
            {
                var updateDialog = new OnlineUpdateDialog(e.Downloader);
                updateDialog.RunOnce();
            }
        }
    }
}
