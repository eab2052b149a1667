/*
 * Wraps a bound list in a new ListCollectionView sorted ascending by the property named in the
 * converter parameter. The underlying list keeps its own order, and converting back is not
 * supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace BraveVex.Converters
{
    public class ListToSortedCollectionViewConverter : IValueConverter
    {
        private static Dictionary<object, ListCollectionView> collections = new Dictionary<object, ListCollectionView>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must implement IList and the parameter must be non-null, otherwise the
            // cast or ToString throws.
            IList list = (IList)value;
            string strToSort = parameter.ToString();

            var view = new ListCollectionView(list);
            SortDescription SortDescription = new SortDescription(strToSort, ListSortDirection.Ascending);
            view.SortDescriptions.Add(SortDescription);
            return view;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
