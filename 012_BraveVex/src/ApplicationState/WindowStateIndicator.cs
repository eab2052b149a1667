using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace BraveVex.ApplicationState
{
    /// <summary>
    /// Helper class for displaying a "Busy indicator" over a <see cref="Window"/> when a 
    /// background thread is executing (called during Method Scope).
    /// </summary>
    public class WindowStateIndicator : AbstractStateIndicator
    {
        #region --- Fields ---

        /// <summary>
        /// Kept so the busy dialog can be placed over this window; cleared on dispose.
        /// </summary>
        private Window owner;
        private string text;

        private Thread dialogThread;

        private readonly object dialogLock = new object();
        private WindowStateDialog dialog;
        private bool hideRequested;

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowStateIndicator" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="text">The text.</param>
        public WindowStateIndicator(Window owner, string text)
            : this(owner, text, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowStateIndicator" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="text">The text.</param>
        /// <param name="autostart">
        /// <c>true</c> if the indicator automatically should start, otherwise <c>false</c>.
        /// If <c>false</c> <see cref="AbstractStateIndicator.Start()"/> must be executed before the indicator is displayed.
        /// </param>
        public WindowStateIndicator(Window owner, string text, bool autostart)
        {
            this.owner = owner;
            this.text = text;

            if (autostart)
            {
                // starting the indicator
                // (the indicator is not displayed immediately, but after
                //  a specific time interval - see "AbstractStateIndicator.INDICATOR_SHOW_DELAY").
                Start();
            }
        }

        #endregion
        #region --- Methods ---

        /// <summary>
        /// Shows the busy dialog on its own thread.
        /// </summary>
        protected override void ShowIndicator()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // The busy dialog runs a modal loop on its own STA thread, so it stays responsive
            // while the owner's UI thread is blocked by the long-running work.
            lock (dialogLock)
            {
                dialog = null;
                hideRequested = false;
            }

            dialogThread = new Thread(ShowDialog);
            dialogThread.ApartmentState = ApartmentState.STA;

            double? top = null;
            double? left = null;

            // A maximized window has no meaningful Top/Left, so the dialog falls back to screen
            // centering.
            if (owner.WindowState != WindowState.Maximized)
            {
                // Offsets assume a dialog of about 300 by 100; for an owner at 0,0 sized 800 by
                // 600 the dialog goes to top 250, left 250.
                top = owner.Top + owner.ActualHeight / 2 - 50;
                left = owner.Left + owner.ActualWidth / 2 - 150;
            }

            // Position is read here on the owner's thread, because the window's properties cannot
            // be read from the dialog thread.
            dialogThread.Start(new object[]{ top, left, text });
        }

        private void ShowDialog(object parameters)
        {
            object[] pars = (object[])parameters;

            WindowStateDialog dialog = new WindowStateDialog { DataContext = pars[2] as string };

            // Null position means the owner was maximized, as set by ShowIndicator.
            if (pars[0] != null && pars[1] != null)
            {
                dialog.Top = (double)pars[0];
                dialog.Left = (double)pars[1];
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            lock (dialogLock)
            {
                if (hideRequested)
                {
                    return;
                }

                this.dialog = dialog;
            }

            dialog.ShowDialog();
        }

        /// <summary>
        /// Hides the busy dialog.
        /// </summary>
        protected override void HideIndicator()
        {
            // The modal dialog blocks its thread, so it is closed through its own dispatcher, which
            // ends the modal loop and lets the thread finish; a dialog not yet shown is skipped.
            lock (dialogLock)
            {
                hideRequested = true;
                if (dialog != null)
                {
                    WindowStateDialog shown = dialog;
                    shown.Dispatcher.BeginInvoke(new Action(shown.Close));
                }
            }

            // Restores the cursor that ShowIndicator set to Wait.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Releases the unmanaged resources used by <see cref="AbstractStateIndicator" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="isDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            this.dialogThread = null;
            this.owner = null;
        }
        #endregion
    }
}
