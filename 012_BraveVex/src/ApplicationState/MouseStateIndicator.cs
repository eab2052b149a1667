using System.Windows.Input;

namespace BraveVex.ApplicationState
{
    /// <summary>
    /// Helper class for displaying a busy indicator by setting a given <see cref="Cursor"/>
    /// when as long a background thread is executing.
    /// </summary>
    public class MouseStateIndicator : AbstractStateIndicator
    {
        /// <summary>
        /// The cursor to show while the indicator is displayed; released on dispose.
        /// </summary>
        private Cursor cursor;

        /// <summary>
        /// Initializes a new instance of the <see cref="MouseStateIndicator" /> class.
        /// </summary>
        /// <param name="cursor">The cursor, which should be shown during indication.</param>
        public MouseStateIndicator(Cursor cursor)
            : this(cursor, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MouseStateIndicator" /> class.
        /// </summary>
        /// <param name="cursor">The cursor, which should be shown during indication.</param>
        /// <param name="autostart">
        /// <c>true</c> if the indicator automatically should start, otherwise <c>false</c>.
        /// If <c>false</c> <see cref="AbstractStateIndicator.Start()"/> must be executed before the indicator is displayed.
        /// </param>
        public MouseStateIndicator(Cursor cursor, bool autostart)
        {
            this.cursor = cursor;

            if (autostart)
            {
                // starting the indicator
                // (the indicator is not displayed immediately, but after
                //  a specific time interval - see "AbstractStateIndicator.INDICATOR_SHOW_DELAY").
                Start();
            }
        }

        /// <summary>
        /// Shows the indicator cursor.
        /// </summary>
        protected override void ShowIndicator()
        {
            // just change the mouse cursor
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// Hides the indicator cursor.
        /// </summary>
        protected override void HideIndicator()
        {
            // resetting the overridden mouse cursor
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Releases the unmanaged resources used by <see cref="AbstractStateIndicator" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="isDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            this.cursor = null;
        }

        /// <summary>
        /// Gets the <see cref="MouseStateIndicator"/> with busy cursor..
        /// </summary>
        public static MouseStateIndicator Busy
        {
            // Each access creates and autostarts a new indicator, so callers must dispose it, for
            // example with using, to restore the cursor.
            get { return new MouseStateIndicator(Cursors.AppStarting); }
        }

        /// <summary>
        /// Gets the <see cref="MouseStateIndicator"/> with wait cursor..
        /// </summary>
        public static MouseStateIndicator Wait
        {
            // Autostarts like Busy, so it is meant for a using block around the work being
            // indicated.
            get { return new MouseStateIndicator(Cursors.Wait); }
        }
    }
}
