using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates
{
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class ManageLoadProfilesDialog : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public ManageLoadProfilesDialog()
        {
            InitializeComponent();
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
            Application.LoadComponent(this, new System.Uri("/RENMENO Sunny Design;component/templates/manageloadprofilesdialog.xaml", System.UriKind.Relative));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
