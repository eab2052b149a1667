/*
 * Starts the WPF application and sets it up step by step. The constructor shows a splash screen
 * and hooks the unhandled-exception handler. OnStartup then configures translation, the window
 * manager, a GUI dispatcher and the static BusinessAccess facade, and sends the facade's message
 * events to modal message boxes. After that it creates the main controller, passing a project path
 * when one is given, closes the splash and runs the controller. An unhandled exception that is not
 * an OleDbException first tries to save the current project as a .bak file and then shows an error
 * box. OnExit disposes the controller and the facade.
 */
using System;
using System.Windows;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter;
using System.Windows.Markup;
using System.Globalization;
using BraveVex.Controllers;
using System.IO;
using RENMENO.EvbeZa.Common;
using System.Windows.Threading;
using System.Windows.Input;
using RENMENO.EvbeZa.Contracts.Types;
using System.Data.OleDb;
using BraveVex.ApplicationState;
using System.Threading;
using System.Windows.Controls;
using RENMENO.EvbeZa.WpfCommon.Commands;
using RENMENO.EvbeZa.WpfCommon;
using RENMENO.EvbeZa.Domain.Infrastructure;
using BraveVex.Templates;
using BraveVex.UserControls.MessageBox;
using RENMENO.EvbeZa.Business;
using BraveVex.Dialogs;

namespace BraveVex {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        private Templates.SplashScreenDialog splashScreen;
        private MainController _mainController;
        private IWindowManager _windowManager;
        private IGuiDispatcher _dispatcher;

        public static IGuiBusinessFacade BusinessAccess { get; private set; }

        public App() {
            // A dialog to show when the program is started
            splashScreen = new Templates.SplashScreenDialog();
            // The view comes from Templates and its DataContext from Dialogs; only the namespace
            // tells these two types apart.
            splashScreen.DataContext = new Dialogs.SplashScreenDialog();
            splashScreen.Show();

            // This handler is subscribed in the constructor, before OnStartup runs, and OnExit
            // removes it again.
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
        }

        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            // Any exception during setup shows an error box and ends the process with exit code -1
            // instead of leaving a half-built window.
            try {
                // globalized command handling for user controls
                SetupUICommandElements();

                // initialize languages
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

                TranslationManager.Instance.TranslationProvider = new RENMENO.EvbeZa.Internationalization.KeyValuePairTranslationProvider.KeyValuePairTranslationProvider();
                TranslationManager.Instance.AddObjectTranslator(new ObjectTranslator());
                TranslationManager.Instance.CurrentLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture;

                // stating of main window and corresponding controller which handles the presentation logic
                MainWindow mainWindow = new MainWindow();

                _windowManager = WindowManager.Instance;

                _windowManager.Template = typeof(WindowTemplate);
                _windowManager.MainWindow = mainWindow;

                // The main window's Dispatcher is wrapped here; HandleInternal later uses
                // _dispatcher.Invoke to show its dialogs through it.
                _dispatcher = new WpfDispatcher(_windowManager.MainWindow.Dispatcher);

                BusinessFacade businessFacade = new BusinessFacade(new GlobalEventDispatcher()) {
                    TranslationManager = TranslationManager.Instance
                };

                // BusinessAccess is static so that code without a reference to App can reach it;
                // the facade also gets the wait-cursor indicator.
                BusinessAccess = new GuiBusinessFacade(businessFacade, _dispatcher, new MouseStateIndicator(Cursors.Wait));
                
                // set main message dispatcher delegates
                BusinessAccess.MessageDispatcher.UserDecisionRequested += UserDecisionRequested;
                // Each of the four message events becomes a modal box owned by MainWindow, and the
                // handler writes the user's answer back into the event args.
                BusinessAccess.MessageDispatcher.UserConfirmationRequested += UserConfirmationRequested;
                BusinessAccess.MessageDispatcher.InformationMessageRequested += InformationMessageRequested;
                BusinessAccess.MessageDispatcher.ErrorMessageRequested += ErrorMessageRequested;

                // start UI
                if (e.Args.Length > 0 && !string.IsNullOrEmpty(e.Args[0])) {
                    // A non-empty first command-line argument becomes CurProjectPath; an empty or
                    // missing argument starts the controller without a project.
                    _mainController = new MainController(mainWindow) { CurProjectPath = e.Args[0] };
                } else {
                    _mainController = new MainController(mainWindow);
                }
                // The splash closes just before Run, and Application.MainWindow is replaced by the
                // window that Run returns.
                splashScreen.Close();
                MainWindow = _mainController.Run();
            } catch (Exception exception) {
                string errorMessage = "An error occured. Sunny Design could not be started!";
                ShowErrorDialog(errorMessage, exception.Message);
                Shutdown(-1);
            }
        }

        /// <summary>
        /// Overriding DataContext metadata for UserControl and TreeViewItem makes every instance of
        /// either type call OnElementDataContextChanged; WPF rejects a second override for the same
        /// type, so this runs once, from OnStartup.
        /// </summary>
        private void SetupUICommandElements() {
            FrameworkElement.DataContextProperty.OverrideMetadata(
                        typeof(UserControl), new FrameworkPropertyMetadata(OnElementDataContextChanged));
            FrameworkElement.DataContextProperty.OverrideMetadata(
                        typeof(TreeViewItem), new FrameworkPropertyMetadata(OnElementDataContextChanged));
        }

        /// <summary>
        /// The element is unregistered from its old data context and registered with the new one,
        /// so its commands follow its current context. A null on either side is skipped. The cast
        /// holds because only UserControl and TreeViewItem point here.
        /// </summary>
        private void OnElementDataContextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            FrameworkElement element = (FrameworkElement)sender;
            if (e.OldValue != null) {
                CommandHandler.UnregisterUIELement(element, e.OldValue);
            }
            if (e.NewValue != null) {
                CommandHandler.RegisterUIElement(element, e.NewValue);
            }
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            this.HandleInternal(e.Exception);
            // Marking the exception handled keeps the application running after the error box.
            e.Handled = true;
        }

        public void HandleInternal(Exception exception) {
            string errorMsg = string.Empty;
            // An OleDbException gets a translated text with only the exception message and no save
            // attempt; any other exception tries to save a backup first.
            if (!(exception is OleDbException)) {
                try {
                    string path = RENMENO.EvbeZa.Common.Tools.GetUserDataPath();
                    // For example, a project named Roof is saved as Roof.bak in the user data
                    // folder.
                    string filePath = System.IO.Path.Combine(path, _mainController.Project.Name + ".bak");
                    BusinessAccess.ProjectFacade.SaveProject(filePath);
                    errorMsg = string.Format("An error occured and the project has been saved in '{0}'.\r\nIt is recommended to restart the application!", filePath);
                } catch (Exception) {
                    errorMsg = "An error occured and the project could not be saved.\r\nIt is recommended to restart the application.";
                } finally {
                    // The finally block shows the box on both paths, with the full
                    // exception.ToString() as details.
                    _dispatcher.Invoke(() => ShowErrorDialog(errorMsg, exception.ToString()));
                }
            }else{
                errorMsg = TranslationManager.Instance.TranslateString("FehlerTxt6");
                _dispatcher.Invoke(() => ShowErrorDialog(errorMsg, exception.Message));
            }
        }

        /// <summary>
        /// Lets static code route an exception to the running App; it does nothing when
        /// Application.Current is not an App.
        /// </summary>
        public static void Handle(Exception exception) {
            App currApp = App.Current as App;
            if (currApp != null) {
                currApp.HandleInternal(exception);
            }
        }

        #region Message Dispatcher

        /// <summary>
        /// Every box uses MainWindow as owner and a fixed caption; isDeactivatable decides whether
        /// the box can return IsPermanent.
        /// </summary>
        private WPFMessageBoxResult ShowMessageBox(string msg, string details, WPFMessageBoxButtons buttons, WPFMessageBoxImage icon, bool isDeactivatable = false) {
            return WPFMessageBox.Show(MainWindow, msg, "Sunny Design", details, buttons, icon, isDeactivatable);
        }

        private void UserDecisionRequested(object sender, MessageEventArgs e) {
            // A Cancel button is offered only when the request allows aborting.
            WPFMessageBoxButtons buttons = e.CanAbort ? WPFMessageBoxButtons.YesNoCancel : WPFMessageBoxButtons.YesNo;
            WPFMessageBoxResult result = ShowMessageBox(e.Text, e.Details, buttons, WPFMessageBoxImage.Question, e.IsDeactivatable);
            switch (result.Type) {
                case WPFMessageBoxResultType.Yes:
                    e.Result = MessageResult.Yes;
                    break;
                case WPFMessageBoxResultType.No:
                    e.Result = MessageResult.No;
                    break;
                // None or Cancel throws UserAbortException, so the requesting operation unwinds
                // instead of receiving a result, and IsResultPermanent is left unset.
                case WPFMessageBoxResultType.None:
                case WPFMessageBoxResultType.Cancel:
                    throw new UserAbortException();
            }
            e.IsResultPermanent = result.IsPermanent;
        }

        private void UserConfirmationRequested(object sender, MessageEventArgs e) {
            var result = ShowMessageBox(e.Text, e.Details, WPFMessageBoxButtons.OKCancel, WPFMessageBoxImage.Warning, e.IsDeactivatable);
            // Cancel leaves e.Result untouched, but IsResultPermanent is still copied from the
            // box.
            if (result.Type == WPFMessageBoxResultType.Ok) {
                e.Result = MessageResult.Ok;
            }
            e.IsResultPermanent = result.IsPermanent;
        }

        private void InformationMessageRequested(object sender, MessageEventArgs e) {
            var result = ShowMessageBox(e.Text, e.Details, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Information, e.IsDeactivatable);
            if (result.Type == WPFMessageBoxResultType.Ok) {
                e.Result = MessageResult.Ok;
            }
            e.IsResultPermanent = result.IsPermanent;
        }

        private void ErrorMessageRequested(object sender, MessageEventArgs e) {
            var result = ShowMessageBox(e.Text, e.Details, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error, e.IsDeactivatable);
            if (result.Type == WPFMessageBoxResultType.Ok) {
                e.Result = MessageResult.Ok;
            }
            e.IsResultPermanent = result.IsPermanent;
        }

        /// <summary>
        /// Error dialogs are never deactivatable, and their result is ignored.
        /// </summary>
        private void ShowErrorDialog(string text, string details) {
            ShowMessageBox(text, details, WPFMessageBoxButtons.OK, WPFMessageBoxImage.Error, false);
        }

        #endregion 

        protected override void OnExit(ExitEventArgs e) {
            // Because the handler is removed first, exceptions thrown while disposing are not
            // routed to HandleInternal.
            DispatcherUnhandledException -= OnDispatcherUnhandledException;
            if (_mainController != null) {
                _mainController.Dispose();
            }
            // The facade is disposed only if it implements IDisposable; when startup failed before
            // it was created, the as cast gives null and this step is skipped.
            IDisposable disp = BusinessAccess as IDisposable;
            if (disp != null) {
                disp.Dispose();
            }
            base.OnExit(e);
        }
    }

    #region exception classes
    /// <summary>
    /// Thrown by UserDecisionRequested when the user cancels or closes a decision box.
    /// </summary>
    public class UserAbortException : Exception {
        public UserAbortException() : base() { }
    }
    #endregion
}
