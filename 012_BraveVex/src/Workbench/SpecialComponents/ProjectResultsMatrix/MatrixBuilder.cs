/*
 * Builds the grid source for a project results matrix and republishes it whenever the observed
 * project signals a change or the applicable result fields are replaced. A rebuild runs from
 * PublishMatrixData to BuildMatrixData, which joins one header row from BuildHeaders with data
 * rows from BuildDataRows. The data rows come from a descent from the project to its non-virtual
 * subprojects and then their subinstallations. Every level appends to the same two lists through a
 * shared pair of add delegates. Data cells must use the same column order as the headers: label,
 * then AC nominal power, then phases, then one column per applicable result field.
 */
namespace BraveVex.Workbench.SpecialComponents.ProjectResultsMatrix
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.Utilities;
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.PresentationAdapter;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
    using BraveVex.UserControls.MatrixGrid;

    /// <summary>
    /// Each rebuild assigns a new grid source to MatrixGridSource instead of changing the existing
    /// one.
    /// </summary>
    internal class MatrixBuilder : ProjectObserver
    {
        /// <summary>
        /// Starts empty, so until fields are assigned the matrix shows only the label, AC nominal
        /// power and phases columns.
        /// </summary>
        private IList<ResultFields> resultFields = new List<ResultFields>();
        private IMatrixGridSource matrixGridSource;
        private ResultProvider resultProvider;
        
        public IMatrixGridSource MatrixGridSource
        {
            get { return matrixGridSource; }

            set
            {
                matrixGridSource = value;
                OnPropertyChanged(() => MatrixGridSource);
            }
        }

        public IList<ResultFields> ApplicableResultFields
        {
            get 
            {
                return resultFields;
            }

            set
            {
                // The comparer sets the order of the result columns; BuildHeaders and every row
                // builder walk this same list, which keeps header and cells aligned. A null value
                // throws from OrderBy before anything is stored.
                resultFields = value.OrderBy(x => x, new ResultFieldsAsColumnsComparer()).ToList();
                // The handler subscribed in the constructor receives this notification and
                // rebuilds the matrix, so assigning fields also republishes.
                OnPropertyChanged(() => ApplicableResultFields);
            }
        }

        public ITranslationManager Translator { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="MatrixBuilder"/>.
        /// </summary>
        /// <param name="project">The initial <see cref="Project"/>.</param>
        public MatrixBuilder(ProjectPresentationAdapter project)
            : base(project)
        {
            resultProvider = new ResultProvider();
            // Subscribes to its own PropertyChanged so that a change to ApplicableResultFields
            // causes a rebuild; Dispose removes this subscription.
            PropertyChanged += OnPropertyChanged;
        }

        protected override void InitProjectProperties(Action<string> addProperty)
        {
            // Registers the project property name with the base observer; subprojects and MPP
            // trackers register none.
            addProperty("UsesTriPhaseLayout");
        }

        protected override void InitSubinstallationProperties(Action<string> addProperty)
        {
            addProperty("Inverter");
        }

        protected override void InitSubprojectProperties(Action<string> addProperty) { }

        protected override void InitMppTrackerProperties(Action<string> addProperty) { }

        protected override void OnTriggeredByChange()
        {
            PublishMatrixData();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ApplicableResultFields":
                    {
                        PublishMatrixData();
                        break;
                    }
            }
        }

        private void PublishMatrixData()
        {
            MatrixGridSource = BuildMatrixData();
        }

        /// <summary>
        /// Row 0 holds the headers and the data rows start at row 1, so header items and data items
        /// share one MatrixItemsCollection.
        /// </summary>
        private IMatrixGridSource BuildMatrixData()
        {
            var matrixGridSource = new MatrixGridSource();

            // Add headers to the source.
            var headers = BuildHeaders();
            matrixGridSource.MatrixItemsCollection.AddRange(headers.Item1);
            matrixGridSource.RowsCollection.Add(headers.Item2);
            matrixGridSource.ColumnsCollection.AddRange(headers.Item3);

            // Add data to the source.
            var rows = BuildDataRows(Project);
            matrixGridSource.MatrixItemsCollection.AddRange(rows.Item1);
            matrixGridSource.RowsCollection.AddRange(rows.Item2);

            return matrixGridSource;
        }

        private Tuple<IEnumerable<MatrixItem>, RowDefinition, IEnumerable<ColumnDefinition>> BuildHeaders()
        {
            var headers = new List<MatrixItem>();
            var columnDefinitions = new List<ColumnDefinition>();

            headers.Add(new TopLeftEmptyHeaderItem());
            // Column 0 holds the row labels and sizes to its content.
            columnDefinitions.Add(new ColumnDefinition { Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });

            // columnDefinitions.Count is the index of the column about to be added, so AC nominal
            // power lands in column 1 and phases in column 2.
            headers.Add(new ResultFieldHeaderItem(columnDefinitions.Count, resultProvider.GetIdentifier(ResultFields.ACNominalPower)));
            columnDefinitions.Add(new ColumnDefinition { MinWidth = 120 });

            headers.Add(new PhasesHeaderItem(columnDefinitions.Count));
            columnDefinitions.Add(new ColumnDefinition { MinWidth = 210 });

            // Result field columns start at index 3; with two fields they take columns 3 and 4.
            foreach (var resultField in ApplicableResultFields)
            {
                headers.Add(new ResultFieldHeaderItem(columnDefinitions.Count, resultProvider.GetIdentifier(resultField)));
                columnDefinitions.Add(new ColumnDefinition { MinWidth = 120 });
            }

            return Tuple.Create(
                headers.AsEnumerable(),
                new RowDefinition { Height = new System.Windows.GridLength(60, System.Windows.GridUnitType.Auto) },
                columnDefinitions.AsEnumerable());
        }

        private Tuple<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>> BuildDataRows(ProjectPresentationAdapter project)
        {
            var rows = new List<MatrixItem>();
            var rowDefinitions = new List<RowDefinition>();

            // Row index 1 is passed because row 0 is taken by the header row.
            AddProjectRows(Tuple.Create<Action<MatrixItem>, Action<RowDefinition>>(rows.Add, rowDefinitions.Add), 1);

            return Tuple.Create(
                rows.AsEnumerable(),
                rowDefinitions.AsEnumerable());
        }

        private void AddProjectRows(Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            // rowForItem is the column index for each cell; 0 is the row header label.
            int rowForItem = 0;
            var addItem = addFuns.Item1;
            var addRowDefinition = addFuns.Item2;
            addItem(new RowHeaderProjectItem(row, Project) { IsBold = true });

            addRowDefinition.Invoke(new RowDefinition { Height = new System.Windows.GridLength(30) });

            rowForItem++;
            // The project row puts the imbalance load item in column 1, where the other rows show
            // the AC nominal power value.
            addItem(new ImbalanceLoadWithWarningItem(Project, row, rowForItem++) { IsBold = true });

            addItem(new PhasesPowerDisplayItem(Project, row, rowForItem++) { IsBold = true });

            foreach (var resultField in ApplicableResultFields)
            {
                var resultValue = resultProvider.GetValue(Project, resultField);
                var item = new MeasuredValueItem(row, rowForItem++, resultValue.Value) { IsBold = true };
                addItem(item);
            }

            // After the project row, the next free row is 2.
            row++;

            // Each non-virtual subproject receives the next free row and reports how many rows it
            // used. For example, a subproject with two subinstallations placed at row 2 uses rows
            // 2 to 4, returns 3, and the next subproject begins at row 5.
            Project.Subprojects.Where(x => !x.IsVirtual).Iteri((x, i) =>
            {
                row += AddSubprojectRows(x, addFuns, row);
            });
        }

        private int AddSubprojectRows(SubprojectPresentationAdapter subproject, Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {
            var rowsAdded = 0;
            int rowForItem = 0;
            var addItem = addFuns.Item1;
            var addRowDefinition = addFuns.Item2;

            // Subproject rows are marked as zebra rows, which sets them apart from the
            // subinstallation rows below them.
            addItem(new RowHeaderSubprojectItem(row, subproject) { IsZebraRow = true, IsBold = true });
            addRowDefinition.Invoke(new RowDefinition { Height = new System.Windows.GridLength(30) });

            rowForItem++;
            var resultValue = resultProvider.GetValue(subproject, ResultFields.ACNominalPower);
            var item = new MeasuredValueItem(row, rowForItem++, resultValue.Value) { IsZebraRow = true };
            addItem(item);

            addItem(new PhasesPowerDisplayItem(subproject, row, rowForItem++) { IsZebraRow = true });

            foreach (var resultField in ApplicableResultFields)
            {
                var subprojectResultValue = resultProvider.GetValue(subproject, resultField);
                var valueItem = new MeasuredValueItem(row, rowForItem++, subprojectResultValue.Value) { IsZebraRow = true };
                addItem(valueItem);
            }

            // rowsAdded now counts the subproject's own row, so the first subinstallation goes to
            // row + 1.
            rowsAdded++;

            subproject.Subinstallations.Iteri((subinstallation, i) =>
                {
                    // Each subinstallation is placed directly below the rows already added, and
                    // its returned count moves the offset on.
                    rowsAdded += AddSubinstallationRows(subinstallation, addFuns, row + rowsAdded);
                });

            return rowsAdded;
        }

        private int AddSubinstallationRows(SubinstallationPresentationAdapter subinstallation, Tuple<Action<MatrixItem>, Action<RowDefinition>> addFuns, int row)
        {

            int rowForItem = 0;
            var addItem = addFuns.Item1;
            var addRowDefinition = addFuns.Item2;

            addItem(new RowHeaderSubinstallationItem(row, subinstallation));
            addRowDefinition.Invoke(new RowDefinition { Height = new System.Windows.GridLength(30) });

            rowForItem++;
            var resultValue = resultProvider.GetValue(subinstallation, ResultFields.ACNominalPower);
            var item = new MeasuredValueItem(row, rowForItem++, resultValue.Value);
            addItem(item);

            // Subinstallations with three AC phases get the tri-power distribution item in column
            // 2; all others get the general distribution item.
            if (subinstallation.HasThreeAcPhases)
            {
                addItem(new PhasesDistributionTriPowerItem(subinstallation, row, rowForItem++));
            }
            else
            {
                addItem(new PhasesDistributionItem(subinstallation, row, rowForItem++));
            }

            foreach (var resultField in ApplicableResultFields)
            {
                var subinstallationResultValue = resultProvider.GetValue(subinstallation, resultField);
                var valueItem = new MeasuredValueItem(row, rowForItem++, subinstallationResultValue.Value);
                addItem(valueItem);
            }

            // A subinstallation always takes exactly one row.
            return 1;
        }
        
        public override void Dispose()
        {
            // The handler is removed before the provider is disposed, so a later field assignment
            // cannot rebuild with a disposed provider. The base class is disposed last.
            PropertyChanged -= OnPropertyChanged;
            resultProvider.Dispose();

            base.Dispose();
        }

    }
}
