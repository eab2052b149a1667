/*
 * Turns the observed project into a grid description of AC1 cable losses and republishes it
 * through MatrixGridSource whenever the base observer reports a change. BuildMatrixData fixes nine
 * columns and a bold caption row at index 0, then BuildDataRows walks non-virtual subprojects from
 * row 1. Each subproject contributes a zebra title row, then one row per subinstallation with
 * cells for cable material, length, cross section, current, voltage, voltage drop and relative
 * loss. Cells carry explicit row and column indices while row heights are appended in the same
 * order, so the n-th RowDefinition must describe row n.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.UserControls.MatrixGrid;
using RENMENO.EvbeZa.Common;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Workbench.SpecialComponents.CableLossesMatrix
{
    public class Ac1MatrixBuilder : ProjectObserver
    {
        private IMatrixGridSource matrixGridSource;
		/// <summary>
		/// Every assignment raises the change notification without comparing to the previous
		/// source, so each rebuild is announced.
		/// </summary>
		public IMatrixGridSource MatrixGridSource
		{
			get { return matrixGridSource; }
			set
			{
				matrixGridSource = value;
				OnPropertyChanged(() => MatrixGridSource);
			}
		}

        public Ac1MatrixBuilder(ProjectPresentationAdapter project) : base(project)
        {}

        #region ProjectObserver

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
        }

        /// <summary>
        /// Rebuilds the whole source on any change; the old source object is replaced, not
        /// modified.
        /// </summary>
        protected override void OnTriggeredByChange()
        {
            PublishMatrixData();
        }
        #endregion ProjectObserver

        #region Matrix Grid Source

        private void PublishMatrixData()
        {
            MatrixGridSource = BuildMatrixData();
        }

		private IMatrixGridSource BuildMatrixData()
		{
			var source = new MatrixGridSourceSimple();
			// These indices are the ones MatrixItems refer to: 0 row header, 1 narrow zebra
			// header, 2 to 8 the data columns.
			source.Columns = new List<ColumnDefinition>()
			    {
			        new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto)}, //Header
			        new ColumnDefinition() { Width = new GridLength(45)}, 	                //ZebraHeader
			        new ColumnDefinition() { MinWidth = 100},                               //Cable Type and Raw material AC
			        new ColumnDefinition() { MinWidth = 100},                               //Length
			        new ColumnDefinition() { MinWidth = 130},                               //Cross section
			        new ColumnDefinition() { MinWidth = 80},                                //Current
			        new ColumnDefinition() { MinWidth = 80},                                //Voltage
			        new ColumnDefinition() { MinWidth = 100},                               //Voltage drop
			        new ColumnDefinition() { MinWidth = 120}                                //Power dissipation
			    };
			// Row 0 holds the captions below; data rows are appended after it, so their indices
			// start at 1.
			var rows = new List<RowDefinition>()
			    {
			        new RowDefinition() { MinHeight = 35 }
			    };
		    var matrixItems = new List<MatrixItem>()
		        {
                    new TranslatableTextItem(0, 2, "lblMaterialACText") { IsBold = true},
                    new TranslatableTextItem(0, 3, "lblLaengeACText") {IsBold = true},
                    new TranslatableTextItem(0, 4, "lblQuerschnittACText") {IsBold = true},
                    new TranslatableTextItem(0, 5, "lblStromACText") {IsBold = true},
                    new TranslatableTextItem(0, 6, "lblSpannungACText") {IsBold = true},
                    new TranslatableTextItem(0, 7, "lblSpgAbfallACText") {IsBold = true},
                    new TranslatableTextItem(0, 8, "lblVerlustleistgPACText", "txtVerlustleistgPACTooltip") {IsBold = true},
		        };
			
            // Item1 holds the cells and Item2 the heights for rows 1 onward, in row order.
            var dataRows = BuildDataRows(Project);
            matrixItems.AddRange(dataRows.Item1);
		    source.MatrixItems = matrixItems;
            rows.AddRange(dataRows.Item2);
			source.Rows = rows;

		    return source;
		}

        private Tuple<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>> BuildDataRows(ProjectPresentationAdapter project)
        {
            var matrixItems = new List<MatrixItem>();
            var rows = new List<RowDefinition>();

            // Passing the lists' Add methods lets the nested builders append to shared lists; 1 is
            // the first row below the captions.
            AddProjectRows(Tuple.Create<Action<MatrixItem>, Action<RowDefinition>>(matrixItems.Add, rows.Add),
                1);

            return Tuple.Create<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>>(matrixItems, rows);
        }

        private void AddProjectRows(Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            // Virtual subprojects get no rows. The lambda adds each returned count to the captured
            // row, e.g. subprojects with two and one subinstallations take rows 1 to 3 and 4 to 5.
            Project.Subprojects.Where(x => !x.IsVirtual).Iteri(
                (x, i) =>
                {
                    row += AddSubprojectRows(x, addFuns, row);
                });
        }

        private int AddSubprojectRows(SubprojectPresentationAdapter subproject, Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            // Counts the title row plus one per subinstallation; the caller uses the total to
            // place the next subproject.
            int rowsAdded = 0;
            Action<MatrixItem> addItem = addFuns.Item1;
            Action<RowDefinition> addRowHeigth = addFuns.Item2;

            // Title with Header
            addItem(new RowHeaderSubprojectItem(row, subproject)
            {
                ColSpan = 2, IsZebraRow = true, IsBold = false,
            });

            // Empty cells in a Zebra-Row
            Enumerable.Range(2, 8).Iter(col =>
            { addItem(new ExtendedMatrixItem(row, col, string.Empty) { IsZebraRow = true }); });

            // Height for the title row, counted before the subinstallations so they start one row
            // below it.
            addRowHeigth(new RowDefinition() { Height = new GridLength(25)}); rowsAdded++;
            subproject.Subinstallations.Iter(x =>
            {
                // Each subinstallation goes after the rows already added, e.g. for a title at row
                // 4 the first subinstallation lands in row 5.
                var newRows =  AddSubinstallationRows(x, addFuns, row + rowsAdded);
                rowsAdded += newRows;
            });

            return rowsAdded;
        }

		private int AddSubinstallationRows(SubinstallationPresentationAdapter subinstallation, Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
		{
            int col = 0;
            var addItem = addFuns.Item1;
            var addRowHeigth = addFuns.Item2;

            addItem(new RowHeaderSubinstallationItem(row, subinstallation)
            {
                ColSpan = 1,
            });

		    // Columns 0 and 1 are skipped: the row header item occupies 0 and the zebra header
		    // column stays empty here.
		    col++;
		    col++;

            // Post-increments place these seven cells in columns 2 to 8, in the same order as the
            // caption row.
            addItem(new CableMaterialItem(row, col++, subinstallation.CableAC1));
            addItem(new CableLengthItem(row, col++, subinstallation.CableAC1));
            addItem(new CableTypeACItem(row, col++, subinstallation.CableAC1, subinstallation));
            addItem(new MeasuredValueItem(row, col++, subinstallation.CableLossesAc1.CurrentMeasuredValue));
            addItem(new VoltageWithPhasesItem(row, col++, subinstallation));
            addItem(new MeasuredValueItem(row, col++, subinstallation.CableLossesAc1.VoltageDropMeasuredValue));
            addItem(new CableLossRelativeItem(row, col++, subinstallation.CableLossesAc1));

            // Appended once, matching the single grid row this method fills.
            addRowHeigth(new RowDefinition() { Height = new GridLength(35) });

		    // Always one row per subinstallation, which the caller adds to its running row.
		    return 1;
		}


        public override void Dispose()
        {
            base.Dispose();
        }

		#endregion Matrix Grid Source
	}
}
