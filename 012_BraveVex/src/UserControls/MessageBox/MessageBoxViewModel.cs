using RENMENO.EvbeZa.Common;
using BraveVex.UserControls.MessageBox.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using RENMENO.EvbeZa.WpfCommon.Commands;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraveVex.UserControls.MessageBox
{
    /// <summary>
    /// Repräsentiert ein ViewModel für RENMENO Sunny Designs WPFMessageBox Control.
    /// </summary>
    public class MessageBoxViewModel : AbstractChangeNotifying
    {
        /// <summary>
        /// Die anzuzeigende Überschrift
        /// </summary>
        private string _title;

        /// <summary>
        /// Die anzuzeigende Meldung
        /// </summary>
        private string _message;

        /// <summary>
        /// Die anzuzeigenden Details
        /// </summary>
        private string _details;

        /// <summary>
        /// Gibt an, ob das Result permanent für die abhängige Instanz der WPFMessageBox zu übernehmen ist.
        /// </summary>
        private bool _isResultPermanent;

        /// <summary>
        /// Gibt an, ob die WPFMessageBox deaktivierbar ist.
        /// </summary>
        private bool _isDeactivatable;

        /// <summary>
        /// Der Wert für die Sichtbarkeit des OkButtons
        /// </summary>
        private Visibility _okButtonVisibility;

        /// <summary>
        /// Der Wert für die Sichtbarkeit des YesNoButtons
        /// </summary>
        private Visibility _yesNoButtonVisibility;

        /// <summary>
        /// Der Wert für die Sichtbarkeit des CancelButtons
        /// </summary>
        private Visibility _cancelButtonVisibility;

        /// <summary>
        /// Der Wert für die Sichtbarkeit des CloseButtons
        /// </summary>
        private Visibility _closeButtonVisibility;

        /// <summary>
        /// Der Wert für die Sichtbarkeit des DetailsButtons
        /// </summary>
        private Visibility _detailsButtonVisibility;

        /// <summary>
        /// Der Wert für die Sichtbarkeit des Details-Textes
        /// </summary>
        private Visibility _detailsVisibility = Visibility.Collapsed;

        /// <summary>
        /// Der Wert, der anzeigt, ob der OkButton der Default-Button sein soll.
        /// </summary>
        private bool _okButtonIsDefault;

        /// <summary>
        /// Der Wert, der anzeigt, ob der YesButton der Default-Button sein soll.
        /// </summary>
        private bool _yesButtonIsDefault;

        /// <summary>
        /// Der Wert, der anzeigt, ob der NoButton der Default-Button sein soll.
        /// </summary>
        private bool _noButtonIsDefault;

        /// <summary>
        /// Der Wert, der anzeigt, ob der CancelButton der Default-Button sein soll.
        /// </summary>
        private bool _cancelButtonIsDefault;

        /// <summary>
        /// Der Wert, der anzeigt, ob der CloseButton der Default-Button sein soll.
        /// </summary>
        private bool _closeButtonIsDefault;

        /// <summary>
        /// Der Command für den OkButton
        /// </summary>
        private ICommand _okCommand;

        /// <summary>
        /// Der Command für den YesButton
        /// </summary>
        private ICommand _yesCommand;

        /// <summary>
        /// Der Command für den NoButton
        /// </summary>
        private ICommand _noCommand;

        /// <summary>
        /// Der Command für den CancelButton
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// Der Command für den CloseButton
        /// </summary>
        private ICommand _closeCommand;

        /// <summary>
        /// Der Command für den DetailsButton
        /// </summary>
        private ICommand _toggleDetailsCommand;

        /// <summary>
        /// Die abhängige View
        /// </summary>
        private WPFMessageBox _view;

        /// <summary>
        /// Die anzuzeigende Überschrift.
        /// </summary>
        public string Title
        {
            // Callers read the title from here, and the setter raises a change notice only when
            // the text actually differs.
            get
            {
                return _title;
            }
            set
            {
                // Raising only on a real change avoids redundant notices for bindings when the
                // same title is assigned again.
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(() => Title);
                }
            }
        }

        /// <summary>
        /// Die anzuzeigende Meldung.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                // Same-value assignments are ignored, so no change notice reaches the bound
                // message text.
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged(() => Message);
                }
            }
        }

        /// <summary>
        /// Die anzuzeigenden Details.
        /// </summary>
        public string Details
        {
            get
            {
                return _details;
            }
            set
            {
                // The details text also drives the details button and the toggle command, which
                // read this property rather than the field.
                if (_details != value)
                {
                    _details = value;
                    OnPropertyChanged(() => Details);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the result of the messagebox is from your program permanent usable.
        /// </summary>
        public bool IsResultPermanent
        {
            get
            {
                return _isResultPermanent;
            }
            set
            {
                // The notice is raised only on an actual change.
                if (_isResultPermanent != value)
                {
                    _isResultPermanent = value;
                    OnPropertyChanged(() => IsResultPermanent);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this messagebox is deactivatable.
        /// If true you get the option, to refuse this messagebox giving certain result without showing them.
        /// </summary>
        public bool IsDeactivatable
        {
            get
            {
                return _isDeactivatable;
            }
            set
            {
                // The notice is raised only on an actual change; the constructor writes the field
                // directly and raises no notice.
                if (_isDeactivatable != value)
                {
                    _isDeactivatable = value;
                    OnPropertyChanged(() => IsDeactivatable);
                }
            }
        }

        /// <summary>
        /// Die Quelle für das Image.
        /// </summary>
        private ImageSource _imageSource;

        /// <summary>
        /// Das Image in der WPFMessageBox.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                return _imageSource;
            }
            set
            {
                // Unlike the other properties, this setter raises a notice even when the same
                // image is assigned again.
                _imageSource = value;
                OnPropertyChanged(() => ImageSource);
            }
        }

        /// <summary>
        /// Die Sichtbarkeit des Yes-, bzw. NoButtons.
        /// </summary>
        public Visibility YesNoButtonVisibility
        {
            get
            {
                return _yesNoButtonVisibility;
            }
            set
            {
                // This one value controls both the Yes and the No button, so they are always shown
                // or hidden together.
                if (_yesNoButtonVisibility != value)
                {
                    _yesNoButtonVisibility = value;
                    OnPropertyChanged(() => YesNoButtonVisibility);
                }
            }
        }

        /// <summary>
        /// Die Sichtbarkeit des Cance-Buttons.
        /// </summary>
        public Visibility CancelButtonVisibility
        {
            get
            {
                return _cancelButtonVisibility;
            }
            set
            {
                if (_cancelButtonVisibility != value)
                {
                    _cancelButtonVisibility = value;
                    OnPropertyChanged(() => CancelButtonVisibility);
                }
            }
        }

        /// <summary>
        /// Die Sichtbarkeit des Ok-Buttons.
        /// </summary>
        public Visibility OkButtonVisibility
        {
            get
            {
                return _okButtonVisibility;
            }
            set
            {
                if (_okButtonVisibility != value)
                {
                    _okButtonVisibility = value;
                    OnPropertyChanged(() => OkButtonVisibility);
                }
            }
        }

        /// <summary>
        /// Die Sichtbarkeit des Close-Buttons.
        /// </summary>
        public Visibility CloseButtonVisibility
        {
            get
            {
                return _closeButtonVisibility;
            }
            set
            {
                if (_closeButtonVisibility != value)
                {
                    _closeButtonVisibility = value;
                    OnPropertyChanged(() => CloseButtonVisibility);
                }
            }
        }

        /// <summary>
        ///  Die Sichtbarkeit des DetailsButtons.
        /// </summary>
        public Visibility DetailsButtonVisibility
        {
            get
            {
                return _detailsButtonVisibility;
            }
            set
            {
                if (_detailsButtonVisibility != value)
                {
                    _detailsButtonVisibility = value;
                    OnPropertyChanged(() => DetailsButtonVisibility);
                }
            }
        }

        /// <summary>
        /// Die Sichtbarkeit der Details.
        /// </summary>
        public Visibility DetailsVisibility
        {
            get
            {
                return _detailsVisibility;
            }
            set
            {
                if (_detailsVisibility != value)
                {
                    _detailsVisibility = value;
                    OnPropertyChanged(() => DetailsVisibility);
                }
            }
        }

        /// <summary>
        /// Der Wert, der anzeigt, ob der OkButton der Default-Button sein soll.
        /// </summary>
        public bool OkButtonIsDefault
        {
            get
            {
                return _okButtonIsDefault;
            }
            set
            {
                // The flag is stored and a notice is raised on every assignment, with no equality
                // check.
                _okButtonIsDefault = value;
                OnPropertyChanged(() => OkButtonVisibility);
            }
        }

        /// <summary>
        /// Der Wert, der anzeigt, ob der YesButton der Default-Button sein soll.
        /// </summary>
        public bool YesButtonIsDefault
        {
            get
            {
                return _yesButtonIsDefault;
            }
            set
            {
                // Assigning this always raises a notice, even when the value is unchanged.
                _yesButtonIsDefault = value;
                OnPropertyChanged(() => YesNoButtonVisibility);
            }
        }

        /// <summary>
        /// Der Wert, der anzeigt, ob der NoButton der Default-Button sein soll.
        /// </summary>
        public bool NoButtonIsDefault
        {
            get
            {
                return _noButtonIsDefault;
            }
            set
            {
                // The flag is stored and a notice is raised on every assignment.
                _noButtonIsDefault = value;
                OnPropertyChanged(() => CancelButtonVisibility);
            }
        }

        /// <summary>
        /// Der Wert, der anzeigt, ob der CancelButton der Default-Button sein soll.
        /// </summary>
        public bool CancelButtonIsDefault
        {
            get
            {
                return _cancelButtonIsDefault;
            }
            set
            {
                // The flag is stored and a notice is raised on every assignment.
                _cancelButtonIsDefault = value;
                OnPropertyChanged(() => CancelButtonVisibility);
            }
        }

        /// <summary>
        /// Der Wert, der anzeigt, ob der CloseButton der Default-Button sein soll.
        /// </summary>
        public bool CloseButtonIsDefault
        {
            get
            {
                return _closeButtonIsDefault;
            }
            set
            {
                // The flag is stored and a notice is raised on every assignment.
                _closeButtonIsDefault = value;
                OnPropertyChanged(() => CloseButtonVisibility);
            }
        }


        /// <summary>
        /// Der Command für den Ok-Button
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                // The command is created once on first access and reused for the lifetime of the
                // view model.
                if (_okCommand == null)
                {
                    // The lambda reads _view when it runs, not when it is created, so it works
                    // even though the constructor assigns _view last.
                    _okCommand = new CommandAction(() =>
                        {
                            // The result must be set before closing, so whoever reads Result after
                            // the window closes sees this button's value.
                            _view.Result = WPFMessageBoxResultType.Ok;
                            _view.Close();
                        });
                }

                return _okCommand;
            }
        }

        /// <summary>
        /// Der Command für den Yes-Button
        /// </summary>
        public ICommand YesCommand
        {
            get
            {
                if (_yesCommand == null)
                {
                    _yesCommand = new CommandAction(() =>
                    {
                        // The result is set before Close so it is in place when the window's
                        // closing is observed.
                        _view.Result = WPFMessageBoxResultType.Yes;
                        _view.Close();
                    });
                }

                return _yesCommand;
            }
        }

        /// <summary>
        /// Der Command für den NoButton
        /// </summary>
        public ICommand NoCommand
        {
            get
            {
                if (_noCommand == null)
                {
                    _noCommand = new CommandAction(() =>
                    {
                        // The result is set before Close so it is in place when the window's
                        // closing is observed.
                        _view.Result = WPFMessageBoxResultType.No;
                        _view.Close();
                    });
                }

                return _noCommand;
            }
        }

        /// <summary>
        /// Der Command für den CancelButton
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new CommandAction(() =>
                    {
                        // The result is set before Close so it is in place when the window's
                        // closing is observed.
                        _view.Result = WPFMessageBoxResultType.Cancel;
                        _view.Close();
                    });
                }

                return _cancelCommand;
            }
        }
        
        /// <summary>
        /// Der Command für den CloseButton
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new CommandAction(() =>
                    {
                        // The result is set before Close so it is in place when the window's
                        // closing is observed.
                        _view.Result = WPFMessageBoxResultType.Close;
                        _view.Close();
                    });
                }

                return _closeCommand;
            }
        }

        /// <summary>
        /// Schaltet die Details des Meldungstextfelds an.
        /// </summary>
        public ICommand ToggleDetailsCommand
        {
            get
            {
                if (_toggleDetailsCommand == null)
                {
                    // The first delegate flips the details panel between Visible and Collapsed;
                    // the second decides whether the command can run at all.
                    _toggleDetailsCommand = new CommandAction(
                        execute: () =>
                        {
                            // Any state other than Visible, including Hidden, is treated as closed
                            // and switches to Visible.
                            if (this.DetailsVisibility == Visibility.Visible)
                            {
                                this.DetailsVisibility = Visibility.Collapsed;
                            }
                            else
                            {
                                this.DetailsVisibility = Visibility.Visible;
                            }
                        },
                        canExecute: () => !string.IsNullOrEmpty(this.Details));
                }

                return _toggleDetailsCommand;
            }
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="MessageBoxViewModel"/> Klasse.
        /// </summary>
        /// <param name="view">Die abhängige View.</param>
        /// <param name="title">The caption/title of the messagebox.</param>
        /// <param name="message">The message to show in the  messagebox.</param>
        /// <param name="innerMessage">The inner or additional message to show in the messagebox.</param>
        /// <param name="buttonOption">The button which have to shown in the messagebox.</param>
        /// <param name="image">The image for the button messagebox.</param>
        /// <param name="isDeactivatable">if set to <c>true</c> the messagebox is deactivatable.</param>
        public MessageBoxViewModel(WPFMessageBox view, string title, string message, string innerMessage, WPFMessageBoxButtons buttonOption, WPFMessageBoxImage image, bool isDeactivatable)
        {
            // Details must be assigned before the button setup below, because both setup methods
            // read it to decide whether the details button is shown.
            this.Title = title;
            this.Message = message;
            this.Details = innerMessage;

            // The visibility fields start as Visibility.Visible (the enum's zero value), so each
            // setup case only collapses the buttons it does not want.
            this.SetButtonVisibility(buttonOption);
            this.SetButtonDefaults(buttonOption);
            this.SetImageSource(image);

            // The field is written directly, so no change notice is raised during construction.
            this._isDeactivatable = isDeactivatable;
            // The view is assigned last; the commands look it up only when they are executed, so
            // this order is enough.
            this._view = view;
        }

        /// <summary>
        /// Sets the button visibility.
        /// </summary>
        /// <param name="buttonOption">The button option.</param>
        private void SetButtonVisibility(WPFMessageBoxButtons buttonOption)
        {
            // Every button not collapsed in a case stays Visible from its default field value.
            switch (buttonOption)
            {
                case WPFMessageBoxButtons.YesNo:
                    // YesNo leaves only the Yes and No buttons visible.
                    this.CloseButtonVisibility = Visibility.Collapsed;
                    this.CancelButtonVisibility = this.OkButtonVisibility = Visibility.Collapsed;
                    break;

                case WPFMessageBoxButtons.YesNoCancel:
                    // YesNoCancel keeps Yes, No and Cancel visible.
                    this.CloseButtonVisibility = Visibility.Collapsed;
                    this.OkButtonVisibility = Visibility.Collapsed;
                    break;

                case WPFMessageBoxButtons.OK:
                    // OK leaves only the Ok button visible.
                    this.CloseButtonVisibility = Visibility.Collapsed;
                    this.CancelButtonVisibility = this.YesNoButtonVisibility = Visibility.Collapsed;
                    break;

                case WPFMessageBoxButtons.OKCancel:
                    // OKCancel keeps Ok and Cancel visible.
                    this.CloseButtonVisibility = Visibility.Collapsed;
                    this.YesNoButtonVisibility = Visibility.Collapsed;
                    break;

                case WPFMessageBoxButtons.OKClose:
                    // OKClose keeps Ok and Close visible.
                    this.CancelButtonVisibility = Visibility.Collapsed;
                    this.YesNoButtonVisibility = Visibility.Collapsed;
                    break;

                default:
                    // Any other option leaves only the Close button visible.
                    this.YesNoButtonVisibility = this.OkButtonVisibility = this.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }

            // A details text of only whitespace counts as empty here, so it hides the details
            // button.
            if (string.IsNullOrWhiteSpace(this.Details))
            {
                this.DetailsButtonVisibility = Visibility.Collapsed;
            }
            else
            {
                this.DetailsButtonVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Sets the button defaults.
        /// </summary>
        /// <param name="buttonOption">The button option.</param>
        private void SetButtonDefaults(WPFMessageBoxButtons buttonOption)
        {
            // Exactly one default is set per option, so the Enter key maps to Yes for the Yes/No
            // kinds and to Ok otherwise.
            switch (buttonOption)
            {
                case WPFMessageBoxButtons.YesNo:
                    this.YesButtonIsDefault = true;
                    break;

                case WPFMessageBoxButtons.YesNoCancel:
                    this.YesButtonIsDefault = true;
                    break;

                case WPFMessageBoxButtons.OK:
                    this.OkButtonIsDefault = true;
                    break;

                case WPFMessageBoxButtons.OKCancel:
                    this.OkButtonIsDefault = true;
                    break;

                case WPFMessageBoxButtons.OKClose:
                    this.OkButtonIsDefault = true;
                    break;

                default:
                    // The fallback also makes Ok the default, even though the default layout above
                    // shows only Close.
                    this.OkButtonIsDefault = true;
                    break;
            }

            // This repeats the details-button rule so the end state does not depend on which setup
            // method runs last.
            if (string.IsNullOrWhiteSpace(this.Details))
            {
                this.DetailsButtonVisibility = Visibility.Collapsed;
            }
            else
            {
                this.DetailsButtonVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Setzt die Source des anzuzeigenden Bilds.
        /// </summary>
        /// <param name="image">Art des anzuzeigenden Bilds.</param>
        private void SetImageSource(WPFMessageBoxImage image)
        {
            // This is a pack URI into the application assembly's resources, so the pictures must
            // be built into that assembly as resources.
            var uriPath = "pack://application:,,,/UserControls/MessageBox/Images/";

            switch (image)
            {
                case WPFMessageBoxImage.Error:
                    uriPath += "Error.png";
                    break;

                case WPFMessageBoxImage.Information:
                    uriPath += "Info.png";
                    break;

                case WPFMessageBoxImage.Question:
                    uriPath += "Help.png";
                    break;

                case WPFMessageBoxImage.Warning:
                    uriPath += "Warning.png";
                    break;

                // Unknown image kinds fall back to the question picture.
                default:
                    uriPath += "Help.png";
                    break;
            }

            // The Uri constructor throws if the composed string is malformed.
            Uri imageUri = new Uri(uriPath);

            this.ImageSource = new BitmapImage(imageUri);
        }
    }
}
