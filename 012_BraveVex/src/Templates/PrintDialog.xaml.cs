using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for PrintDialog.xaml
    /// </summary>
    public partial class PrintDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintDialog"/> class.
        /// </summary>
        public PrintDialog ()
        {
            // The dialog's content and bindings come entirely from the XAML.
            InitializeComponent ();
        }
    }
}
