/*
 * Builds the layout and cells of a matrix of DC cable data. It starts with a bold label row, then
 * for each non-virtual subproject adds a shaded header row followed by one row per MPP tracker of
 * its subinstallations. Each rebuild creates a new MatrixGridSourceSimple and assigns it to
 * MatrixGridSource, whose setter raises a property change for bound views. The rebuild runs from
 * OnTriggeredByChange. Of the property hooks, only the tracker one passes a name,
 * ConnectedSubgenerator, to addProperty. Row numbers are passed down through the Add methods, and
 * each returns how many rows it used so the caller can place the next block beneath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Workbench.SpecialComponents.CableLossesMatrix
{
    public class DcMatrixBuilder : ProjectObserver
    {
        private IMatrixGridSource matrixGridSource;
        public IMatrixGridSource MatrixGridSource
        {
            get { return matrixGridSource; }
            set
            {
                matrixGridSource = value;
                OnPropertyChanged(() => MatrixGridSource);
            }
        }

        public DcMatrixBuilder(ProjectPresentationAdapter project) : base(project)
        {
        }

        protected override void InitProjectProperties(Action<string> addProperty)
        {
        }

        protected override void InitSubprojectProperties(Action<string> addProperty)
        {
        }

        protected override void InitSubinstallationProperties(Action<string> addProperty)
        {
        }

        protected override void InitMppTrackerProperties(Action<string> addProperty)
        {
            // ConnectedSubgenerator decides whether a tracker row shows measured current and
            // voltage or dashes.
            addProperty("ConnectedSubgenerator");
        }

        protected override void OnTriggeredByChange()
        {
            PublishMatrixData();
        }

        private void PublishMatrixData()
        {
            MatrixGridSource = BuildMatrixData();
        }

        private IMatrixGridSource BuildMatrixData()
        {
            var source = new MatrixGridSourceSimple();
            // Column 0 sizes to the row headers and column 1 is a fixed 45 wide for MPPTrackerItem
            // cells. Columns 2 to 8 match the seven header labels below.
            source.Columns = new List<ColumnDefinition>
            {
                new ColumnDefinition {Width = new GridLength(0, GridUnitType.Auto)},
                new ColumnDefinition {Width = new GridLength(45)},
                new ColumnDefinition{MinWidth=100},
                new ColumnDefinition{MinWidth=100},
                new ColumnDefinition{MinWidth=120},
                new ColumnDefinition{MinWidth=80},
                new ColumnDefinition{MinWidth=80},
                new ColumnDefinition{MinWidth=100},
                new ColumnDefinition{MinWidth=120}
            };
            // Row 0 holds the header labels, and data rows are numbered from 1.
            var rows = new List<RowDefinition>
            {
                new RowDefinition {MinHeight = 35}
            };
            var matrixItems = new List<MatrixItem>
            {
                new TranslatableTextItem(0, 2, "lblMaterialDCText") {IsBold = true},
                new TranslatableTextItem(0, 3, "lblLaengeDCText") {IsBold = true},
                new TranslatableTextItem(0, 4, "lblQuerschnittDCText") {IsBold = true},
                new TranslatableTextItem(0, 5, "lblStromDCText") {IsBold = true},
                new TranslatableTextItem(0, 6, "lblSpannungDCText") {IsBold = true},
                new TranslatableTextItem(0, 7, "lblSpgAbfallDCText") {IsBold = true},
                new TranslatableTextItem(0, 8, "lblVerlustleistgPDCText", "txtVerlustleistgPDCTooltip") {IsBold = true}
            };
            // Item1 holds the cells and Item2 one RowDefinition per data row. These are appended
            // after row 0, so each list index matches a row number.
            var items = BuildDataRows(Project);
            matrixItems.AddRange(items.Item1);
            source.MatrixItems = matrixItems;
            rows.AddRange(items.Item2);
            source.Rows = rows;
            return source;
        }

        private Tuple<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>> BuildDataRows(ProjectPresentationAdapter project)
        {
            var items = new List<MatrixItem>();
            var rows = new List<RowDefinition>();
            // Data rows start at 1, below the header. The Add methods of both lists are passed as
            // callbacks so the row methods can fill both lists.
            AddProjectRows(Tuple.Create<Action<MatrixItem>, Action<RowDefinition>>(items.Add, rows.Add), 1);
            return Tuple.Create<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>>(items, rows);
        }

        private void AddProjectRows(Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            // row advances by what each subproject reports, so the next subproject starts directly
            // beneath the previous one.
            Project.Subprojects.Where(x => !x.IsVirtual).Iteri((x, i) => { row += AddSubprojectRows(x, addFuns, row); });
        }

        private int AddSubprojectRows(SubprojectPresentationAdapter subproject, Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            int rowsAdded = 0;
            Action<MatrixItem> addItem = addFuns.Item1;
            Action<RowDefinition> addRow = addFuns.Item2;
            // The subproject header spans columns 0 and 1. Range(2, 7) yields columns 2 to 8,
            // which are filled with empty zebra cells so the whole row is shaded.
            addItem(new RowHeaderSubprojectItem(row, subproject) { ColSpan = 2, IsZebraRow = true, IsBold = false });
            Enumerable.Range(2, 7).Iter(col => addItem(new ExtendedMatrixItem(row, col, string.Empty) {IsZebraRow = true}));
            // The subproject row is 25 high, lower than the 35 used for tracker rows.
            addRow(new RowDefinition {Height = new GridLength(25)});
            rowsAdded++;
            subproject.Subinstallations.Iter(x =>
            {
                // Each subinstallation starts after the rows added so far. For example, a
                // subproject at row 1 whose subinstallations have 2 and 3 trackers places them at
                // rows 2 and 4 and returns 6.
                var added = AddSubinstallationRows(x, addFuns, row + rowsAdded);
                rowsAdded += added;
            });

            return rowsAdded;
        }

        private int AddSubinstallationRows(SubinstallationPresentationAdapter subinstallation, Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            int rowsAdded = 0;
            int actRow = row;
            Action<MatrixItem> addItem = addFuns.Item1;
            Action<RowDefinition> addRow = addFuns.Item2;

            if (subinstallation.Inverter.IsMultiString)
            {
                addItem(new RowHeaderSubinstallationItem(actRow, subinstallation) { ColSpan = 1 });
            }
            else
            {
                addItem(new RowHeaderSubinstallationItem(actRow, subinstallation) { ColSpan = 1 });
                
            }

            // actRow is not advanced here, so the header sits in column 0 of the first tracker's
            // row.
            rowsAdded++;

            foreach (MPPTrackerPresentationAdapter mppTracker in subinstallation.MPPTrackers)
            {
                // col starts at 1 because rowsAdded is 1 here. The tracker cell goes there only
                // for multi-string inverters; the cable cells then fill columns 2 to 8.
                int col = rowsAdded;
                if (subinstallation.Inverter.IsMultiString)
                {
                    addItem(new MPPTrackerItem(actRow, col, mppTracker) { IsBold = true });
                }
                col++;
                addItem(new CableMaterialItem(actRow, col++, mppTracker.CableDC));
                addItem(new CableLengthItem(actRow, col++, mppTracker.CableDC));
                addItem(new CableTypeDCItem(actRow, col++, mppTracker.CableDC));
                if (mppTracker.ConnectedSubgenerator != null)
                {
                    // Current and voltage are shown only when a subgenerator is connected.
                    // Otherwise three-dash cells fill both columns so the later columns keep their
                    // positions.
                    addItem(new MeasuredValueItem(actRow, col++, mppTracker.CableLossesDc.CurrentMeasuredValue));
                    addItem(new MeasuredValueItem(actRow, col++, mppTracker.VoltageOnCableDCMeasuredValue));
                }
                else
                {
                    addItem(new ThreeDashesItem(actRow, col++));
                    addItem(new ThreeDashesItem(actRow, col++));
                }
                addItem(new MeasuredValueItem(actRow, col++, mppTracker.CableLossesDc.VoltageDropMeasuredValue));
                addItem(new CableLossRelativeItem(actRow, col++, mppTracker.CableLossesDc));
                // One 35-high row per tracker. The subinstallation header adds no row of its own.
                addRow(new RowDefinition { Height = new GridLength(35) });
                actRow++;
            }

            // Equals the number of trackers. With no trackers it returns 0 and adds no
            // RowDefinition.
            return actRow - row;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
