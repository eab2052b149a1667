/*
 * Shows a panel built from the MPPTrackers of the subinstallation held in DataContext. The panel
 * is rebuilt when the DataContext changes, or when the current context reports a change of its
 * Inverter property.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.ComponentModel;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.Internationalization;
using System.Windows;
using BraveVex.UserControls.CustomPanels;
using BraveVex.UserControls.MessageBox;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.UserControls.Checklist {
    public partial class ChecklistControl : UserControl {
        StringPanelBuilder _builder;

        public SubinstallationPresentationAdapter Subinstallation {
            get { return DataContext as SubinstallationPresentationAdapter; }
        }
        public ChecklistControl() {
            InitializeComponent();
            DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(OnDataContextChanged);
            _builder = new StringPanelBuilder(this);
        }

        /// <summary>
        /// The PropertyChanged subscription moves from the old context to the new one, so only the
        /// current context triggers rebuilds; contexts that do not notify are skipped.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.OldValue != null && e.OldValue is INotifyPropertyChanged) {
                ((INotifyPropertyChanged)e.OldValue).PropertyChanged -= new PropertyChangedEventHandler(OnSubinstallationPropertyChanged);
            }
            if (e.NewValue != null && e.NewValue is INotifyPropertyChanged) {
                ((INotifyPropertyChanged)e.NewValue).PropertyChanged += new PropertyChangedEventHandler(OnSubinstallationPropertyChanged);
            }

            // When DataContext is not a SubinstallationPresentationAdapter, Subinstallation is
            // null and the panel keeps its previous content.
            if (Subinstallation != null) {
                _builder.RebuildPanel(Subinstallation.MPPTrackers);
            }
        }

        private void OnSubinstallationPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only a change of Inverter rebuilds the panel; changes to other properties are
            // ignored.
            if (e.PropertyName == "Inverter") {
                _builder.RebuildPanel(Subinstallation.MPPTrackers);
            }
        }

    }


}
