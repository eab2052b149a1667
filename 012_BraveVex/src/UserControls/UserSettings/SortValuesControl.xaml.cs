/*
 * Two-list picker for result fields. Items move between an available list and a selected list, and
 * the selected list can be reordered. Every handler edits the list boxes' ItemsSource cast to
 * IList, so both sources must be mutable lists. A one-time layout handler records the original
 * order of the available items. Removing an item later reinserts it at that original rank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.UserControls.UserSettings
{
	/// <summary>
	/// Interaction logic for SortValuesControl.xaml
	/// </summary>
	public partial class SortValuesControl : UserControl
	{
		/// <summary>
		/// Each available item's index as first seen, before selected items are taken out. Removing
		/// an item uses it to restore the original place, and Remove All uses its keys to rebuild
		/// the full list.
		/// </summary>
		Dictionary<object, int> originalSorting;

		#region Dependency Properties

		/// <summary>
		/// Its default is an empty collection, and every control that doesn't set its own value
		/// shares that one instance.
		/// </summary>
		public static readonly DependencyProperty AvailableIdentifierProperty =
			DependencyProperty.Register("AvailableIdentifier",
										typeof(ObservableCollection<ResultIdentifier>),
										typeof(SortValuesControl),
										new FrameworkPropertyMetadata(
											new ObservableCollection<ResultIdentifier>(),
											availableIdentifierCallBack)
											{
												DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
											});

		public ObservableCollection<ResultIdentifier> AvailableIdentifier
		{
			get { return (ObservableCollection<ResultIdentifier>)GetValue(AvailableIdentifierProperty); }
			set { SetValue(AvailableIdentifierProperty, value); }
		}

		public static readonly DependencyProperty SelectedIdentifierProperty =
			DependencyProperty.Register("SelectedIdentifier",
										typeof(ObservableCollection<ResultIdentifier>),
										typeof(SortValuesControl),
										new FrameworkPropertyMetadata(
											new ObservableCollection<ResultIdentifier>(),
											selectedIdentifierCallBack)
											{
												DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
											});

		public ObservableCollection<ResultIdentifier> SelectedIdentifier
		{
			get { return (ObservableCollection<ResultIdentifier>)GetValue(SelectedIdentifierProperty); }
			set { SetValue(SelectedIdentifierProperty, value); }
		}

		#endregion

		public SortValuesControl()
		{
			InitializeComponent();

			// OnLoad does not work because control is hidden!!
			// =====================================================
			lbAvailableResultFields.LayoutUpdated += lbAvailableResultFields_Loaded;

			// A double-click does the same as the matching Add or Remove button.
			lbAvailableResultFields.MouseDoubleClick += ResultValuesAdd_Button_Click;
			lbSelectedResultFields.MouseDoubleClick += ResultValuesRemove_Button_Click;
			ResultValuesAdd_Button.Click += ResultValuesAdd_Button_Click;
			ResultValuesAddAll_Button.Click += ResultValuesAddAll_Button_Click;
			ResultValuesRemove_Button.Click += ResultValuesRemove_Button_Click;
			ResultValuesRemoveAll_Button.Click += ResultValuesRemoveAll_Button_Click;
			ResultValuesMoveUp_Button.Click += ResultValuesMoveUp_Button_Click;
			ResultValuesMoveDown_Button.Click += ResultValuesMoveDown_Button_Click;
		}

		/// <summary>
		/// Skips layout passes until the available list has a source. It then records the full
		/// order, removes items that are already selected, and stops listening. For example, with
		/// A, B, C, D available and B selected, the ranks become A0 B1 C2 D3 and the list shows A,
		/// C, D.
		/// </summary>
		private void lbAvailableResultFields_Loaded(object sender, EventArgs e)
		{
			if (lbAvailableResultFields.ItemsSource == null)
			{
				return;
			}

			// Cache Default Sorting
			originalSorting = new Dictionary<object, int>();
			var source = (IList)lbAvailableResultFields.ItemsSource;
			for (int i = 0; i < source.Count; i++)
			{
				// Items must be distinct, because Dictionary.Add throws on a duplicate key.
				originalSorting.Add(source[i], i);
			}

			// remove selected from available.
			foreach (var item in lbSelectedResultFields.ItemsSource)
			{
				((IList)lbAvailableResultFields.ItemsSource).Remove(item);
			}

			lbAvailableResultFields.LayoutUpdated -= lbAvailableResultFields_Loaded;
		}

		/// <summary>
		/// Appends the item to the end of the selected list. Nothing happens when no item is
		/// selected.
		/// </summary>
		private void ResultValuesAdd_Button_Click(object sender, RoutedEventArgs e)
		{
			object selectedItem = lbAvailableResultFields.SelectedItem;
			if (selectedItem != null)
			{
				((IList)lbSelectedResultFields.ItemsSource).Add(selectedItem);
				((IList)lbAvailableResultFields.ItemsSource).Remove(selectedItem);
			}
		}

		/// <summary>
		/// Clears the list only after the loop, because changing the list while enumerating it
		/// would throw.
		/// </summary>
		private void ResultValuesAddAll_Button_Click(object sender, RoutedEventArgs e)
		{
			foreach (var item in lbAvailableResultFields.ItemsSource)
			{
				((IList)lbSelectedResultFields.ItemsSource).Add(item);
			}
			((IList)lbAvailableResultFields.ItemsSource).Clear();
		}

		/// <summary>
		/// Reinserts the item at its original rank instead of at the end, then drops it from the
		/// selected list.
		/// </summary>
		private void ResultValuesRemove_Button_Click(object sender, RoutedEventArgs e)
		{
			object selectedItem = lbSelectedResultFields.SelectedItem;
			if (selectedItem != null)
			{
				((IList)lbAvailableResultFields.ItemsSource).Insert(GetSortingPosition(selectedItem), selectedItem);
				((IList)lbSelectedResultFields.ItemsSource).Remove(selectedItem);
			}
		}

		/// <summary>
		/// The recorded keys include the selected items, so this restores every item to the
		/// available list.
		/// </summary>
		private void ResultValuesRemoveAll_Button_Click(object sender, RoutedEventArgs e)
		{
			((IList)lbAvailableResultFields.ItemsSource).Clear();
			foreach (var key in originalSorting.Keys)
			{
				((IList)lbAvailableResultFields.ItemsSource).Add(key);
			}
			((IList)lbSelectedResultFields.ItemsSource).Clear();
		}

		/// <summary>
		/// Moves the item up one place by removing and reinserting it, then reselects it. For
		/// example, C at index 2 of A, B, C gives A, C, B with index 1 selected. Index 0 and no
		/// selection (-1) are ignored.
		/// </summary>
		private void ResultValuesMoveUp_Button_Click(object sender, RoutedEventArgs e)
		{
			object selectedItem = lbSelectedResultFields.SelectedItem;
			int idx = lbSelectedResultFields.SelectedIndex;

			if (idx <= 0)
			{
				return;
			}

			((IList)lbSelectedResultFields.ItemsSource).RemoveAt(idx);
			((IList)lbSelectedResultFields.ItemsSource).Insert(--idx, selectedItem);
			lbSelectedResultFields.SelectedIndex = idx;
		}

		/// <summary>
		/// Mirror of move up. The last item and no selection are ignored.
		/// </summary>
		private void ResultValuesMoveDown_Button_Click(object sender, RoutedEventArgs e)
		{
			object selectedItem = lbSelectedResultFields.SelectedItem;
			int idx = lbSelectedResultFields.SelectedIndex;

			if (idx < 0 || idx == ((IList)lbSelectedResultFields.ItemsSource).Count - 1)
			{
				return;
			}

			((IList)lbSelectedResultFields.ItemsSource).RemoveAt(idx);
			((IList)lbSelectedResultFields.ItemsSource).Insert(++idx, selectedItem);
			lbSelectedResultFields.SelectedIndex = idx;
		}

		/// <summary>
		/// Returns the index of the first available item with a higher original rank, or the list's
		/// end if none is higher. For example, with ranks A0 B1 C2 D3 and A, D available, C (rank
		/// 2) stops at D (rank 3) and goes in at index 1, giving A, C, D.
		/// </summary>
		private int GetSortingPosition(object item)
		{
			var source = (IList)lbAvailableResultFields.ItemsSource;
			int originalIndex = originalSorting[item];
			int insetionIndex = source.Count;
			if (source.Count != 0)
			{
				for (int i = 0; i < source.Count; i++)
				{
					if (originalSorting[source[i]] > originalIndex)
					{
						insetionIndex = i;
						break;
					}
				}
			}
			return insetionIndex;
		}

		/// <summary>
		/// Both change callbacks are empty. This code-behind reads and changes the lists only
		/// through the list boxes' ItemsSource.
		/// </summary>
		private static void availableIdentifierCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}

		private static void selectedIdentifierCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
		}
	}
}
