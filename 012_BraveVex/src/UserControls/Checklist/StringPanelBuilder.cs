/*
 * Adds one block of columns per MPP tracker to a checklist control's grid. For each tracker it
 * copies the columns and child elements of a new StringPanelItem into the checklist grid and
 * points each moved element at that tracker. The column count found at construction marks where
 * the checklist's own content ends, and everything built later sits to the right of it.
 * RebuildPanel runs ClearPanel before BuildPanel, so a new build replaces the previous one instead
 * of being appended to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Common;
using System.Printing;

namespace BraveVex.UserControls.Checklist
{
    public class StringPanelBuilder
    {
        private ChecklistControl checklist;
        /// <summary>
        /// Columns that belong to the checklist itself. ClearPanel keeps children whose column is
        /// below this index and clamps spans to this width.
        /// </summary>
        private int originalColumnCount;
        /// <summary>
        /// Records every column appended by AddGridColumns, so RemoveGridColumns can take out
        /// exactly these.
        /// </summary>
        private List<ColumnDefinition> addedColumns = new List<ColumnDefinition>();

        public StringPanelBuilder(ChecklistControl checklist)
        {
            this.checklist = checklist;
            this.originalColumnCount = checklist.Grid.ColumnDefinitions.Count;
        }

        public void RebuildPanel(ManagedPresentationAdapterCollection<MPPTrackerPresentationAdapter> mppTrackers)
        {
            ClearPanel();
            BuildPanel(mppTrackers);
        }

        //Inflater Methode, die das build übernimmt
        public void BuildPanel(ManagedPresentationAdapterCollection<MPPTrackerPresentationAdapter> mppTrackers)
        {
            foreach (var mppTrackerPresentationAdapter in mppTrackers)
            {
                // Column count before this tracker's columns are added, used as its offset. With 2
                // original columns and a 3-column item, the first tracker's column 1 lands in
                // column 3, and the second tracker's offset is 5.
                var addedColumns = checklist.Grid.ColumnDefinitions.Count;
                var stringPanelItem = new StringPanelItem();
                foreach (var gridColumn in stringPanelItem.Grid.ColumnDefinitions)
                {
                    // Each column of the item is copied with its own width.
                    AddGridColumns(1, gridColumn.Width);
                }
                // Always takes the first child, because removing it shifts the others down. The
                // loop ends when the item grid is empty.
                while (stringPanelItem.Grid.Children.Count > 0)
                {
                    var element = stringPanelItem.Grid.Children[0];
                    int actColumn = Grid.GetColumn(element);
                    int newColumn = actColumn + addedColumns;

                    if (element is FrameworkElement) //check if we have a framework element in order to change datacontext
                    {
                        FixElementDataContext((FrameworkElement)element, mppTrackerPresentationAdapter);
                    }

                    // The element has to leave the item grid before it can join the checklist
                    // grid, because a WPF element can have only one parent panel.
                    stringPanelItem.Grid.Children.Remove(element);
                    checklist.Grid.Children.Add(element);
                    Grid.SetColumn(element, newColumn);
                }
            }
        }

        /// <summary>
        /// If DataContext comes from a plain Binding, a copy pointing at the tracker replaces it,
        /// so path and converter are kept. Other binding kinds are left unchanged, and an unbound
        /// element gets the tracker directly.
        /// </summary>
        private void FixElementDataContext(FrameworkElement element, object dataContext)
        {
            var datacontextProperty = FrameworkElement.DataContextProperty;
            var actboundExp = element.GetBindingExpression(datacontextProperty);
            if (actboundExp != null)
            {
                var actbinding = actboundExp.ParentBindingBase;
                if (actbinding is Binding)
                {
                    var sourceBinding = (Binding)actbinding;
                    var adjustedBinding = GetAdjustedBinding(sourceBinding, dataContext);
                    element.SetBinding(datacontextProperty, adjustedBinding);
                }
            }
            else
            {
                element.DataContext = dataContext;
            }
        }

        /// <summary>
        /// A Binding that is in use can't be modified, so a new one is built with Source set to the
        /// tracker. Only the properties listed here are carried over.
        /// </summary>
        private BindingBase GetAdjustedBinding(Binding binding, object dataContext)
        {
            //in .net 4 we can use SetValue, but we need to be backwards compatibly 
            return new Binding
            {
                Converter = binding.Converter,
                FallbackValue = binding.FallbackValue,
                Mode = binding.Mode,
                Path = binding.Path,
                Source = dataContext,
                StringFormat = binding.StringFormat,
                UpdateSourceTrigger = binding.UpdateSourceTrigger
            };
        }

        public void ClearPanel()
        {
            // i advances only past kept children. After a removal, the next child moves into index
            // i.
            int i = 0;
            //we do not want to remove the default content of the checklist
            //it is possible that a stringcollection has columnspan over more than one column
            while (i < checklist.Grid.Children.Count)
            {
                var child = checklist.Grid.Children[i];
                // Spans widened by AdjustColumnSpan are cut back before the column check, so kept
                // full-width children don't reach into columns that are about to be removed.
                if (Grid.GetColumnSpan(child) > originalColumnCount) //that happens with the standard grid
                {
                    Grid.SetColumnSpan(child, originalColumnCount); //fix it to the to prebinding value
                }

                if (Grid.GetColumn(child) < originalColumnCount) //only access it in the space where we make a binding
                {
                    i++; //next child (so we have copy to little overhead etc)

                    continue;
                }

                checklist.Grid.Children.Remove(child);
            }
            RemoveGridColumns();
        }

        private void AddGridColumns(int count)
        {
            AddGridColumns(count, new GridLength(1, GridUnitType.Star));
        }

        private void AddGridColumns(int count, GridLength width)
        {
            for (int i = 0; i < count; i++)
            {
                var newColumn = new ColumnDefinition();
                newColumn.Width = width;
                //... then add it to the list of added columns ...
                addedColumns.Add(newColumn);
                //... and finally add it to the grid.
                checklist.Grid.ColumnDefinitions.Add(newColumn);
                // Passes the column count from before the addition. When the grid grows from 4 to
                // 5 columns, children spanning 4 are stretched to 5.
                AdjustColumnSpan(checklist.Grid.ColumnDefinitions.Count - count);
            }
        }

        private void AdjustColumnSpan(int formerColumnCount)
        {
            foreach (var child in checklist.Grid.Children)
            {
                // Only children spanning exactly the former full width are stretched. Narrower
                // spans stay as they are.
                if (Grid.GetColumnSpan((UIElement)child) == formerColumnCount)
                {
                    Grid.SetColumnSpan((UIElement)child, checklist.Grid.ColumnDefinitions.Count);
                }
            }
        }

        private void RemoveGridColumns()
        {
            foreach (var addedColumn in addedColumns)
            {
                checklist.Grid.ColumnDefinitions.Remove(addedColumn);
            }
        }
    }
}
