namespace BraveVex.Templates {
    
    
    /// <summary>
    /// EditLocationDialog
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class EditLocationDialog : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.ComboBox Region_ComboBox;
        
        internal System.Windows.Controls.ComboBox Country_ComboBox;
        
        internal BraveVex.UserControls.LabeledComboBox WeatherDataRegion_ComboBox;
        
        internal BraveVex.UserControls.LabeledComboBox WeatherDataCountry_ComboBox;
        
        internal BraveVex.UserControls.LabeledComboBox WeatherDataLocation_ComboBox;
        
        internal BraveVex.UserControls.NumericTextBox NomPowerFromTextBox;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EditLocationDialog"/> class.
        /// </summary>
        public EditLocationDialog() {
            // Loads the compiled XAML and then wires the named fields below through Connect, so
            // none of them may be used before this call.
            InitializeComponent();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RENMENO Sunny Design;component/templates/editlocationdialog.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            // Binds an event handler by method name on this instance; the named method must exist
            // here with a signature matching the delegate type.
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Connection IDs are assigned in XAML document order, so reordering or adding named
            // elements in the markup changes which case receives which control.
            switch (connectionId)
            {
            case 1:
            this.Region_ComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 2:
            this.Country_ComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 3:
            this.WeatherDataRegion_ComboBox = ((BraveVex.UserControls.LabeledComboBox)(target));
            return;
            case 4:
            this.WeatherDataCountry_ComboBox = ((BraveVex.UserControls.LabeledComboBox)(target));
            return;
            case 5:
            this.WeatherDataLocation_ComboBox = ((BraveVex.UserControls.LabeledComboBox)(target));
            return;
            case 6:
            this.NomPowerFromTextBox = ((BraveVex.UserControls.NumericTextBox)(target));
            return;
            }
            // Reached only for an ID with no case; it marks the content as loaded so a later
            // InitializeComponent call returns early.
            this._contentLoaded = true;
        }
    }
}
