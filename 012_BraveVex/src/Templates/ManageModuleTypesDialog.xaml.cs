/*
 * Makes the module-type tree's selection follow the model's selected module. The static
 * constructor hooks DataContext changes so the control moves its PropertyChanged subscription from
 * the old model to the new one. When the model reports a new SelectedModul, the handler finds the
 * manufacturer listing that module, lets pending messages run so the virtualized tree can generate
 * containers, then selects and focuses the module's TreeViewItem. Right-clicking an item selects
 * it first so its context menu acts on it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using BraveVex.Dialogs;
using BraveVex.Dialogs.ModuleTypeTree;
using BraveVex.UserControls;

namespace BraveVex.Templates
{
	/// <summary>
	/// Interaction logic for ManageModuleTypesDialog.xaml
	/// </summary>
	public partial class ManageModuleTypesDialog : UserControl
	{
		#region Fields
		/// <summary>
		/// Guards against re-entry while a selection sync runs, for example when DoEvents pumps
		/// messages that raise another SelectedModul change. Both early returns and the normal end
		/// of the sync reset it.
		/// </summary>
		bool isRefreshing = false;
		#endregion Fields

		#region constructors
		public ManageModuleTypesDialog()
		{
			InitializeComponent();
		}
		#endregion constructors

		#region event handling
		/// <summary>
		/// This method moves the focus to the clicked item to display a contextmenu belonging to this item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e">The event arguments containg information about the click</param>
		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			FrameworkElement element = (FrameworkElement)sender;
			if (element.DataContext is ManufacturerTreeViewItem)
				((ManufacturerTreeViewItem)element.DataContext).IsSelected = true;
			else if (element.DataContext is ModuleTypeTreeViewItem)
				((ModuleTypeTreeViewItem)element.DataContext).IsSelected = true;
		}
		#endregion
		#region properties

		protected Dialogs.ManageModuleTypesDialog Model
		{
			get { return (Dialogs.ManageModuleTypesDialog)DataContext; }
		}

		#endregion

		#region property changed event handling

		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedModul" && Model.SelectedModul != null && !isRefreshing)
			{
				isRefreshing = true;

				// First throws if no manufacturer in Result lists a module with the selected
				// ModuleTypeID, so the selected module must appear in the tree's data.
				ManufacturerTreeViewItem manufacturer = Model.Result.First(item => item.Modules.Any(module => module.ID == Model.SelectedModul.ModuleTypeID));
				ModuleTypeTreeViewItem selectedTreeItem = manufacturer.Modules.First(item => item.ID == Model.SelectedModul.ModuleTypeID);

				// Lets queued messages, such as pending layout, run before the item containers are
				// looked up, because in a virtualized tree containers may exist only after layout.
				System.Windows.Forms.Application.DoEvents();

				// ContainerFromIndex returns null when the manufacturer's container has not been
				// generated. In that case the sync gives up without changing the selection.
				TreeViewItem manufacturerTreeViewItem = (TreeViewItem)TreeView.ItemContainerGenerator.ContainerFromIndex(TreeView.Items.IndexOf(manufacturer));
				if (manufacturerTreeViewItem == null)
				{
					isRefreshing = false;
					return;
				}
				
				this.FindVisualChild<ExtendedVirtualizingStackPanel>(TreeView);

				System.Windows.Forms.Application.DoEvents();

				// Null if the manufacturer's child container has not been generated yet.
				TreeViewItem selectedModuleTreeViewItem = (TreeViewItem)manufacturerTreeViewItem.ItemContainerGenerator.ContainerFromIndex(manufacturerTreeViewItem.Items.IndexOf(selectedTreeItem));

				this.FindVisualChild<ExtendedVirtualizingStackPanel>(manufacturerTreeViewItem);
				if (selectedModuleTreeViewItem == null)
				{
					isRefreshing = false;
					return;
				}

				selectedModuleTreeViewItem.IsSelected = true;

				selectedModuleTreeViewItem.Focus();

				isRefreshing = false;
			}
		}

        /// <summary>
        /// Depth-first search of the visual tree that tests each child before its descendants and
        /// returns the first element of type T, or null when none exists below visual.
        /// </summary>
        private T FindVisualChild<T>(Visual visual) where T : Visual
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child != null)
                {
                    T correctlyTyped = child as T;
                    if (correctlyTyped != null)
                    {                      
                        return correctlyTyped;
                    }
                    else
                    {
                        T descendent = FindVisualChild<T>(child);
                        if (descendent != null)
                        {
                            return descendent;
                        }
                    }
                }
            }
            return null;
        }       

		static ManageModuleTypesDialog()
		{
			// Keeps the inherited default value but adds a change callback, which is how the
			// control learns of each new model.
			DataContextProperty.OverrideMetadata(typeof(ManageModuleTypesDialog),
				new FrameworkPropertyMetadata(DataContextProperty.DefaultMetadata.DefaultValue, OnDataContextPropertyChanged));
		}

		private static void OnDataContextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			ManageModuleTypesDialog control = (ManageModuleTypesDialog)sender;

			// Unsubscribing the old model stops it from keeping this control alive and from
			// driving a tree it no longer backs. Both casts assume the models implement
			// INotifyPropertyChanged.
			if (e.OldValue != null)
			{
				INotifyPropertyChanged oldModel = (INotifyPropertyChanged)e.OldValue;
				oldModel.PropertyChanged -= control.OnModelPropertyChanged;
			}

			if (e.NewValue != null)
			{
				INotifyPropertyChanged newModel = (INotifyPropertyChanged)e.NewValue;
				newModel.PropertyChanged += control.OnModelPropertyChanged;
			}
		}

		#endregion
	}
}
