/*
 * A menu item that shows language items as its sub-items and, when one is clicked, raises
 * LanguageChangeRequested with the clicked item so the attached controller can switch the
 * language. The controller supplies the items through the write-only LanguageItems property, which
 * feeds ItemsSource.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using BraveVex.Controllers;

namespace BraveVex.UserControls.Translations
{
    public partial class LanguagesAsMenuItemsView : MenuItem, ILanguageView
    {
        /* Declaration */

        #region LanguageItems

        public ObservableCollection<LanguageItem> LanguageItems
        {
            set { ItemsSource = value; }
        }

        #endregion LanguageItems

        #region LanguageChangeRequested

        public event EventHandler<SelectedLanguageChangedEventArgs> LanguageChangeRequested;

        #endregion LanguageChangeRequested

        /* Constructor */

        public LanguagesAsMenuItemsView()
        {
            InitializeComponent();
        }

        /* Methods */

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (LanguageChangeRequested != null)
            {
                // OriginalSource is the sub-item that was actually clicked. Its DataContext is the
                // LanguageItem that the items source generated it from.
                var menuItem = e.OriginalSource as MenuItem;
                LanguageItem item = menuItem.DataContext as LanguageItem;
                LanguageChangeRequested(this, new SelectedLanguageChangedEventArgs(item));
            }
        }
    }
}
