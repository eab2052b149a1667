using System.Windows;

namespace BraveVex.UserControls.MessageBox
{
    /// <summary>
    /// Represents the information about the result of a window shown with WPFMessageBox
    /// </summary>
    public class WPFMessageBoxResult
    {
        /// <summary>
        /// Indicates the <see cref="WPFMessageBoxResultType"/> which was selected by the user
        /// </summary>
        public WPFMessageBoxResultType Type { get; set; }

        /// <summary>
        /// Indicates whether the checkbox "Don't show this message again" was ticked.
        /// </summary>
        /// Note that this indicator can be 'true' on cancelling of the window, depending
        /// on the way, the user cancels.
        public bool IsPermanent { get; set; }
    }
}
