/*
 * Code-behind for the project settings tab. The power grid and voltage handlers ignore the first
 * selection event each control raises. After that, each event re-reads the bound source value into
 * the control through UpdateTarget. Closing the grid drop-down runs the preferred-power-grids
 * command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BraveVex.Commands;

namespace BraveVex.Templates.ExpertViewComponents.MainTabItems
{
	/// <summary>
	/// Interaction logic for ProjectSettings.xaml
	/// </summary>
	public partial class ProjectSettings
	{
		#region Fields

		/// <summary>
		/// Each flag turns true on the first event, so that first event never refreshes a binding.
		/// </summary>
		private bool _isMediumVoltageInitiallySet;
		private bool _isPowerGridInitiallySet;

		#endregion

		public ProjectSettings()
		{
			InitializeComponent();
		}

		#region EventHandler

		private void OnPowerGridSelectionChanged(object sender, RoutedEventArgs e)
		{
			if (_isPowerGridInitiallySet)
			{
				UpdateBinding(GridComboBox, Selector.SelectedValueProperty);
			}
			else
			{
				_isPowerGridInitiallySet = true;
			}
		}

		private void OnMediumVoltageSelectionChanged(object sender, RoutedEventArgs e)
		{
			if (_isMediumVoltageInitiallySet)
			{
				UpdateBinding(MediumVoltageRadioButton, ToggleButton.IsCheckedProperty);
				UpdateBinding(LowVoltageRadioButton, ToggleButton.IsCheckedProperty);
			}
			else
			{
				_isMediumVoltageInitiallySet = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// The property must have a binding on the target, or there is no expression to update.
		/// UpdateTarget copies the current source value into the control.
		/// </summary>
		private void UpdateBinding(DependencyObject target, DependencyProperty property)
		{
			BindingExpression expression = BindingOperations.GetBindingExpression(target, property);
			expression.UpdateTarget();
		}

		private void OnPowerGridsDropDownClosed(object sender, EventArgs e)
		{
			WorkbenchCommands.ShowPreferedPowerGrids.Execute(null);
		}

		#endregion
	}
}
