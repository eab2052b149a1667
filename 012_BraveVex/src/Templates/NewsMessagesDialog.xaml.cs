using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// The dialog to show the news messages.
    /// </summary>
    public partial class NewsMessagesDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewsMessagesDialog"/> class.
        /// </summary>
        public NewsMessagesDialog ()
        {
            // The news list and its bindings are defined in the XAML.
            InitializeComponent ();
        }
    }
}
