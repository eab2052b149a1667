using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace BraveVex.UserControls.MessageBox
{
    /// <summary>
    /// This is the class behind the View for the WPF style message box dialog.
    /// The logic (non-view) aspect of this dialog has been isolated in the ViewModel class
    /// to enforce the separation of presentation from logic as closely as possible
    /// </summary>
    public partial class WPFMessageBox : Window
    {
        private const int SC_SIZE = 0xF000;
        private const int SC_RESTORE = 0xF120;
        private const int SC_MINIMIZE = 0xF020;
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_CLOSE = 0xF060;
        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_DISABLED = 0x00000002;
        private const int MF_GRAYED = 0x00000001;

        /// <summary>
        /// holds the instance of the WPFMessageBox that is been used
        /// </summary>
        [ThreadStatic]
        private static WPFMessageBox _messageBox;

        /// <summary>
        /// Gets the result of the WPF Message Box, is getting set in the ViewModel
        /// </summary>
        public WPFMessageBoxResultType Result { get; set; }

        /// <summary>
        /// Runs once the window handle exists, which the icon removal needs.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        #region InternationalExchanged
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);

        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        /// <summary>
        /// The system-menu changes need a native handle, so they wait for Loaded instead of running
        /// in the constructor.
        /// </summary>
        public WPFMessageBox()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OnWindowLoaded);
        }

        /// <summary>
        /// Greys out Close and removes the minimize, maximize, restore and size entries, so the
        /// dialog is closed only through its own buttons. This runs once; the handler detaches
        /// itself.
        /// </summary>
        private void OnWindowLoaded(object sender, EventArgs e)
        {
            // Disable close button
            HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(this);
            EnableMenuItem(GetSystemMenu(hwndSource.Handle, false), SC_CLOSE, MF_GRAYED);
            // Remove all minimize,maximize and close buttons
            RemoveMenu(GetSystemMenu(hwndSource.Handle, false), SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(GetSystemMenu(hwndSource.Handle, false), SC_MAXIMIZE, MF_BYCOMMAND);
            RemoveMenu(GetSystemMenu(hwndSource.Handle, false), SC_RESTORE, MF_BYCOMMAND);
            RemoveMenu(GetSystemMenu(hwndSource.Handle, false), SC_SIZE, MF_BYCOMMAND);

            this.Loaded -= new RoutedEventHandler(OnWindowLoaded);
        }

        /// <summary>
        /// The overloads below only fill in defaults: an empty details text, the OK button, or no
        /// owner. All of them end in the full Show(owner, ...).
        /// </summary>
        public static WPFMessageBoxResult Show(string message, string title, WPFMessageBoxImage image, bool isDeactivatable = true)
        {
            return Show(message, title, string.Empty, WPFMessageBoxButtons.OK, image, isDeactivatable);
        }

        public static WPFMessageBoxResult Show(Window owner, string message, string title, WPFMessageBoxImage image, bool isDeactivatable = true)
        {
            return Show(owner, message, title, string.Empty, WPFMessageBoxButtons.OK, image, isDeactivatable);
        }

        public static WPFMessageBoxResult Show(string message, string title, string details, WPFMessageBoxImage image, bool isDeactivatable = true)
        {
            return Show(message, title, details, WPFMessageBoxButtons.OK, image, isDeactivatable);
        }

        public static WPFMessageBoxResult Show(Window owner, string message, string title, string details, WPFMessageBoxImage image, bool isDeactivatable = true)
        {
            return Show(owner, message, title, details, WPFMessageBoxButtons.OK, image, isDeactivatable);
        }

        public static WPFMessageBoxResult Show(string message, string title, WPFMessageBoxButtons buttonOption, WPFMessageBoxImage image = WPFMessageBoxImage.Default, bool isDeactivatable = true)
        {
            return Show(message, title, string.Empty, buttonOption, image, isDeactivatable);
        }

        public static WPFMessageBoxResult Show(Window owner, string message, string title, WPFMessageBoxButtons buttonOption, WPFMessageBoxImage image = WPFMessageBoxImage.Default, bool isDeactivatable = true)
        {
            return Show(owner, message, title, string.Empty, buttonOption, image, isDeactivatable);
        }

        public static WPFMessageBoxResult Show(string message, string title = "", string details = "",
            WPFMessageBoxButtons buttonOption = WPFMessageBoxButtons.OK, WPFMessageBoxImage image = WPFMessageBoxImage.Default, bool isDeactivatable = true)
        {
            return Show(null, message, title, details, buttonOption, image, isDeactivatable);
        }


        /// <summary>
        /// This sets up the WPFMessageBox to be returned.
        /// It includes all the options available to the Show() method.
        /// </summary>
        /// <param name="message">the message to be shown to user</param>
        /// <param name="title">the title of the message box</param>
        /// <param name="buttonOption">enum of button visibility</param>
        /// <param name="image">set of custom images</param>
        /// <returns>the result that the user sets</returns>
        public static WPFMessageBoxResult Show(Window owner, string message, string title = "", string details = "",
            WPFMessageBoxButtons buttonOption = WPFMessageBoxButtons.OK, WPFMessageBoxImage image = WPFMessageBoxImage.Default, bool isDeactivatable = true)
        {
            // A busy cursor set by the caller would otherwise stay over the modal box. It is
            // restored once the dialog closes.
            Cursor oldCursor = Mouse.OverrideCursor;  //Preserve old cursor
            Mouse.OverrideCursor = Cursors.Arrow;

            // Kept per thread, so each UI thread has its own current box.
            WPFMessageBox messageBox = new WPFMessageBox();
            _messageBox = messageBox;

            // configure the passed in values to match the 'types'
            var viewModel = new MessageBoxViewModel(_messageBox,
                title,
                message,
                details,
                buttonOption,
                image,
                isDeactivatable
                );


            // apply the message box viewmodel to the corresponding view
            _messageBox.DataContext = viewModel;
            _messageBox.Owner = owner; //null => TopMost with a taskbar button

            // Blocks until the dialog closes. The view model has set Result by then.
            _messageBox.ShowDialog();

            Mouse.OverrideCursor = oldCursor;  //Restore old cursor

            return new WPFMessageBoxResult
            {
                Type = messageBox.Result,
                IsPermanent = viewModel.IsResultPermanent
            };
        }
        #endregion
    }
}
