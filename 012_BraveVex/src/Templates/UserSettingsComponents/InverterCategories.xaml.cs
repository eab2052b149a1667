using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates.UserSettingsComponents
{
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class InverterCategories : UserControl, System.Windows.Markup.IComponentConnector
    {
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal CheckBox WithTransformerCheckBox;
        
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal CheckBox WithoutTransformerCheckBox;
        
        private bool _contentLoaded;

        public InverterCategories()
        {
            InitializeComponent();
        }

        private void OnTransformerCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            if (sender == WithTransformerCheckBox)
                WithoutTransformerCheckBox.IsChecked = false;
            else if (sender == WithoutTransformerCheckBox)
            {
                WithTransformerCheckBox.IsChecked = false;
            }
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new System.Uri("/RENMENO Sunny Design;component/templates/usersettingscomponents/invertercategories.xaml", System.UriKind.Relative));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    WithTransformerCheckBox = ((CheckBox)(target));
                    WithTransformerCheckBox.Checked += new RoutedEventHandler(OnTransformerCheckBoxChecked);
                    return;
                case 2:
                    WithoutTransformerCheckBox = ((CheckBox)(target));
                    WithoutTransformerCheckBox .Checked += new RoutedEventHandler(OnTransformerCheckBoxChecked);
                    return;
            }
            _contentLoaded = true;
        }
    }
}
