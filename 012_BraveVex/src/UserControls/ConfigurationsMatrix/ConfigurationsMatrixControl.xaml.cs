/*
 * Shows a ConfigurationsMatrix as a grid of MatrixItem cells, keeps the row of the selected
 * subinstallation marked, highlights the row under the mouse and turns clicks into a bubbling
 * ConfigurationItemClicked event or a delete command. The constructor builds the items panel once
 * and gives it one MatrixReferenceWrapper, so later matrix changes only repoint that wrapper. A
 * new SelectedSubinstallation value is coerced against the current matrix, and the change callback
 * moves the IsSelected flags from the old row to the new one. ShowMatrix clears the flags in the
 * outgoing matrix and sets them again in the incoming one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENMENO.EvbeZa.Common;
using BraveVex.Workbench;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
    /// <summary>
    /// Interaction logic for ConfigurationsMatrixControl.xaml
    /// </summary>
    public partial class ConfigurationsMatrixControl
    {
        /// <summary>
        /// Factory for the MatrixGrid items panel, created once in the constructor.
        /// </summary>
        private readonly FrameworkElementFactory factoryPanel;
        /// <summary>
        /// Single holder of the current matrix, shared with every MatrixGrid the panel factory
        /// creates; the mouse handlers and selection helpers read the matrix through it.
        /// </summary>
        private readonly MatrixReferenceWrapper matrixReferenceWrapper;

        public static readonly DependencyProperty ConfigurationsMatrixProperty =
            DependencyProperty.Register("ConfigurationsMatrix", typeof(ConfigurationsMatrix),
                          typeof(ConfigurationsMatrixControl), new PropertyMetadata(null, OnConfigurationsMatrixChanged));

        public ConfigurationsMatrix ConfigurationsMatrix
        {
            get { return (ConfigurationsMatrix)GetValue(ConfigurationsMatrixProperty); }
            set { SetValue(ConfigurationsMatrixProperty, value); }
        }
        private static void OnConfigurationsMatrixChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var matrixControl = (ConfigurationsMatrixControl) sender;
            matrixControl.ShowMatrix(matrixControl.ConfigurationsMatrix);
        }

        public static readonly DependencyProperty SelectedSubinstallationProperty =
            DependencyProperty.Register("SelectedSubinstallation", typeof (SubinstallationItem),
                typeof (ConfigurationsMatrixControl),
                new UIPropertyMetadata(null, OnSelectedSubinstallationPropertyChanged,
                    OnSelectedSubinstallationPropertyCoerceValue));


        public SubinstallationItem SelectedSubinstallation
        {
            get { return (SubinstallationItem)GetValue(SelectedSubinstallationProperty); }
            set { SetValue(SelectedSubinstallationProperty, value); }
        }

        private static void OnSelectedSubinstallationPropertyChanged(DependencyObject d,
                                                                     DependencyPropertyChangedEventArgs e)
        {
            ((ConfigurationsMatrixControl) d).OnSelectedSubinstallationChanged((SubinstallationItem) e.NewValue,
                                                                               (SubinstallationItem) e.OldValue);
        }

        /// <summary>
        /// Any value that is not, by reference, the column-0 value of a row in the current matrix
        /// becomes null; with no matrix loaded, every non-null value becomes null.
        /// </summary>
        private static object OnSelectedSubinstallationPropertyCoerceValue(DependencyObject d, object baseValue)
        {
            if (baseValue == null)
            {
                return null;
            }
            var items = (ConfigurationsMatrixControl) d;
            if (!items.ContainsSubinstallation((SubinstallationItem) baseValue, items.matrixReferenceWrapper.MatrixReference))
            {
                return null;
            }
            return baseValue;
        }


        /// <summary>
        /// Bubbles, so handlers on ancestor elements receive clicks from any cell.
        /// </summary>
        public static readonly RoutedEvent ConfigurationItemClickedEvent = EventManager.RegisterRoutedEvent(
            "ConfigurationItemClicked", RoutingStrategy.Bubble, typeof (ConfigurationItemClickedEventHandler),
            typeof (ConfigurationsMatrixControl));

        public event RoutedEventHandler ConfigurationItemClicked
        {
            add { AddHandler(ConfigurationItemClickedEvent, value); }
            remove { RemoveHandler(ConfigurationItemClickedEvent, value); }
        }

        private void RaiseConfigurationItemClickedEvent(IWorkbenchModel item, ConfigurationItemClickedAction action)
        {
            var args = new ConfigurationItemClickedEventArgs(this, action, item);
            RaiseEvent(args);
        }

        public ConfigurationsMatrixControl()
        {
            InitializeComponent();
            // The items panel is built in code so that the shared wrapper can be attached to it
            // below.
            factoryPanel = new FrameworkElementFactory(typeof(MatrixGrid));
            factoryPanel.SetValue(Panel.IsItemsHostProperty, true);
            var panelTemplate = new ItemsPanelTemplate { VisualTree = factoryPanel };
            itemsControl.ItemsPanel = panelTemplate;
            matrixReferenceWrapper = new MatrixReferenceWrapper();
            // Values on a factory are applied to each panel it creates, so every MatrixGrid gets
            // this same wrapper instance.
            factoryPanel.SetValue(MatrixGrid.MatrixProperty, matrixReferenceWrapper);
        }

        public void ShowMatrix(ConfigurationsMatrix matrix)
        {
            // Unmarks the selected row while the wrapper still points at the outgoing matrix.
            ChangeSelectedRow(null, SelectedSubinstallation);
            // ItemsSource is cleared before the wrapper is repointed and set again afterwards, so
            // the items always come from the matrix the wrapper holds.
            itemsControl.ItemsSource = null;
            matrixReferenceWrapper.MatrixReference = matrix;
            itemsControl.ItemsSource = matrix;
            // Marks the row in the new matrix only if it holds the same subinstallation object;
            // the property itself is not coerced again here.
            ChangeSelectedRow(SelectedSubinstallation, null);
        }


        /// <summary>
        /// Marks every item in the hovered cell's row, not only the cell.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            var matrixItem = ((MatrixItem) ((FrameworkElement) sender).DataContext);
            var matrix = matrixReferenceWrapper.MatrixReference;
            var row = matrixItem.GridRow;
            // GridRow counts from 1 while Rows counts from 0, so GridRow 3 reads Rows[2].
            matrix.Rows[row-1].Iter(x => x.IsHovered = true);
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            var leaveItem = ((FrameworkElement) sender).DataContext;
            // Returns early when the element's DataContext is not a MatrixItem; OnMouseEnter casts
            // without this check.
            if (!(leaveItem is MatrixItem)) return;
            var matrixItem = ((MatrixItem)leaveItem);
            var matrix = matrixReferenceWrapper.MatrixReference;
            var row = matrixItem.GridRow;
            matrix.Rows[row-1].Iter(x => x.IsHovered = false);
        }


        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var matrixItem = ((MatrixItem) ((FrameworkElement) sender).DataContext);
            // Any click first selects the row's subinstallation, read from column 0; this
            // assignment goes through coercion and the change callback.
            SelectedSubinstallation = (SubinstallationItem)matrixReferenceWrapper.MatrixReference.Rows[matrixItem.GridRow-1][0].Value;
            if (matrixItem is SubinstallationMatrixItem)
            {
                RaiseConfigurationItemClickedEvent((IWorkbenchModel) matrixItem.Value, ConfigurationItemClickedAction.Select);
            }
            if (matrixItem is PeakPowerMatrixItem
                || matrixItem is EfficiencyMatrixItem
                || matrixItem is PowerRatioMatrixItem)
            {
                RaiseConfigurationItemClickedEvent((IWorkbenchModel) matrixItem.Value, ConfigurationItemClickedAction.Select);
            }
            else if(matrixItem is MppTrackerMatrixItem)
            {
                var mppItem = (MppTrackerMatrixItem) matrixItem;
                // Only the first tracker is selected; with no trackers, no event is raised.
                var mppToSelect = mppItem.MppTrackers.FirstOrDefault();
                if (mppToSelect != null)
                {
                    RaiseConfigurationItemClickedEvent(mppToSelect, ConfigurationItemClickedAction.Select);
                    // The tracker is flagged only after the event has been raised.
                    mppToSelect.IsSelected = true;
                }
            }
            else if(matrixItem is TrashMatrixItem)
            {
                // The trash cell's Value is the row's SubinstallationItem, and its Model is passed
                // as the command parameter.
                Commands.SubprojectCommands.DeleteSubinstallation.Execute(((SubinstallationItem)matrixItem.Value).Model, null);
            }
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Clears the old row before marking the new one, so when both arguments are the same item
        /// the row ends up selected.
        /// </summary>
        private void ChangeSelectedRow(SubinstallationItem selectedItem, SubinstallationItem oldItem)
        {
            var configurationMatrix = matrixReferenceWrapper.MatrixReference;
            if(oldItem != null && ContainsSubinstallation(oldItem, configurationMatrix))
            {
                GetRow(oldItem, configurationMatrix).Iter(x => x.IsSelected = false);
            }
            if(selectedItem != null && ContainsSubinstallation(selectedItem, configurationMatrix))
            {
                GetRow(selectedItem, configurationMatrix).Iter(x => x.IsSelected = true);
            }
        }

        /// <summary>
        /// Matches by reference on column 0 only, and returns false for a null matrix.
        /// </summary>
        private bool ContainsSubinstallation(SubinstallationItem subinst, ConfigurationsMatrix matrix)
        {
            return matrix != null 
                && matrix.Rows.Select(x=>x[0])
                   .Any(x => ReferenceEquals(x.Value, subinst));
        }

        private IList<MatrixItem> GetRow(SubinstallationItem subinst, ConfigurationsMatrix matrix)
        {
            // Single throws on zero or several matches; callers first call
            // ContainsSubinstallation, which rules out zero.
            IList<MatrixItem> row = matrix.Rows.Single(x => ReferenceEquals(x[0].Value, subinst));
            return row;
        }

        private void OnSelectedSubinstallationChanged(SubinstallationItem selectedItem, SubinstallationItem oldItem)
        {
            ChangeSelectedRow(selectedItem, oldItem);
        }
    }
}
