/*
 * Lets the user tick which result fields to include. The constructor builds one SelectableResult
 * per identifier from a ResultProvider, sorted with ResultFieldsAsColumnsComparer, and fills
 * SelectableResults before InitializeComponent runs. Callers pre-tick fields with CheckResults,
 * read the ticked fields with GetSelection, and learn the user's choice through OkEvent or
 * CancelEvent, each raised just before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.Templates
{
    public partial class ConfigureResultsDialog : Window
    {
        public event EventHandler OkEvent;
        public event EventHandler CancelEvent;
        
        public SelectableResult[] SelectableResults
        {
            get; private set;
        }

        public ConfigureResultsDialog()
        {
            // ToArray runs inside the using block, so the query is fully evaluated before the
            // ResultProvider is disposed.
            using (var rp = new ResultProvider())
            {
                // Sorted by ResultFieldsAsColumnsComparer, so the list follows the result column order.
                SelectableResults = (from x in rp.GetAllIdentifiers()
                                    select new SelectableResult(x))
                                    .OrderBy(x => x.ResultIdentifier.Field, new ResultFieldsAsColumnsComparer()).ToArray();
            }
            InitializeComponent();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }

        public void CheckResults(IEnumerable<ResultFields> fieldsToCheck)
        {
            // Single throws if a field has no entry, or more than one entry, in SelectableResults;
            // fields not passed in keep their current state, so this only adds ticks.
            fieldsToCheck.Iter(x => SelectableResults.Single(y => y.ResultIdentifier.Field == x).IsSelected = true);
        }

        public ResultFields[] GetSelection()
        {
            // IsSelected is a nullable bool, so a null (indeterminate) entry counts as not
            // selected.
            return (from x in SelectableResults 
                where x.IsSelected != null && x.IsSelected.Value 
                select x.ResultIdentifier.Field).ToArray();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // Handlers run while the window is still open; Close follows regardless of what they
            // do.
            if (OkEvent != null) OkEvent(this, new EventArgs());
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            if (CancelEvent != null) CancelEvent(this, new EventArgs());
            Close();
        }
    }
}
