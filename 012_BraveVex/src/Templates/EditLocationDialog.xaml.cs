namespace BraveVex.Templates {
    
    
    /// <summary>
    /// EditLocationDialog
    /// </summary>
    public partial class EditLocationDialog : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EditLocationDialog"/> class.
        /// </summary>
        public EditLocationDialog() {
            // Loads the compiled XAML and then wires the named fields through Connect, so none of
            // them may be used before this call.
            InitializeComponent();
        }
    }
}
