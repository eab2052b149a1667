/*
 * Builds the grid source for a layout comparison. Column 0 holds the row labels, an optional fixed
 * column shows a comparison subproject, and one column follows per virtual subproject in the
 * project's order. BuildMatrixData first sets the shared result field list. BuildHeaders then
 * defines every row and column, and BuildData fills the cells column by column through AddColumn.
 * Labels and cells line up only by position: row 0 is the header, rows 1 to 3 are fixed labels,
 * and each row from 4 on holds one result value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.UserControls.MatrixGrid;
using System.Windows.Controls;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace BraveVex.Dialogs.CompareLayout
{
    public class CompareLayoutMatrixBuilder
    {
        private ProjectPresentationAdapter _project;
        /// <summary>
        /// Kept between calls: the parameterless BuildMatrixData reuses whatever the overload
        /// stored last, and null means no comparison column.
        /// </summary>
        private SubprojectPresentationAdapter _compareSubproject;
        private ResultProvider _resultProvider;
        /// <summary>
        /// Rebuilt on every BuildMatrixData call and read by both BuildHeaders and BuildData, so
        /// those must run after it is set.
        /// </summary>
        private IList<ResultFields> _resultFieldList;

        public CompareLayoutMatrixBuilder(ProjectPresentationAdapter project)
        {
            _project = project;
            _resultProvider = new ResultProvider(true);
        }

        public IMatrixGridSource BuildMatrixData(SubprojectPresentationAdapter compareSubproject)
        {
            _compareSubproject = compareSubproject;
            return BuildMatrixData();
        }

        /// <summary>
        /// Drops SelfConsumption and ConsumptionRatio from the project's selected fields; the label
        /// rows and every column's values use this same reduced list, so their counts agree.
        /// </summary>
        public IMatrixGridSource BuildMatrixData()
        {
            //Calculations-Values außer 13.14
            _resultFieldList = _project.SelectedResultFields.Except(new ResultFields[] { ResultFields.SelfConsumption, ResultFields.ConsumptionRatio }).ToList();

            MatrixGridSource source = new MatrixGridSource();

            //Header

            var header = BuildHeaders();

            source.MatrixItemsCollection.AddRange(header.Item1);
            source.RowsCollection.AddRange(header.Item2);
            source.ColumnsCollection.AddRange(header.Item3);

            // Data

            var data = BuildData();
            source.MatrixItemsCollection.AddRange(data.Item1);
            source.RowsCollection.AddRange(data.Item2);

            return source;
        }

        /// <summary>
        /// Column 0 holds the labels at auto width. With a comparison subproject the top-left cell
        /// spans two columns, so two virtual subprojects give 4 columns; without one they give 3.
        /// </summary>
        private Tuple<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>, IEnumerable<ColumnDefinition>> BuildHeaders()
        {
            List<MatrixItem> matrixItems = new List<MatrixItem>();
            List<RowDefinition> rows = new List<RowDefinition>();
            List<ColumnDefinition> columns = new List<ColumnDefinition>();

            //First column (header for row texts)

            if (_compareSubproject != null)
            {
                matrixItems.Add(new TopLeftEmptyHeaderItem() { ColSpan = 2 });
                columns.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });

                // columns.Count is 1 here, so this header lands in column 1, the comparison
                // column.
                matrixItems.Add(new HeaderItem(columns.Count, TranslationManager.Instance.TranslateString("lblAuslegungVerglAktuellText")));
                columns.Add(new ColumnDefinition() { MinWidth = 100 });
            }
            else
            {
                matrixItems.Add(new TopLeftEmptyHeaderItem());
                columns.Add(new ColumnDefinition() { Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });
            }

            // Adds one column per virtual subproject; BuildData must later fill the same number,
            // filtered by the same IsVirtual test.
            for (int i = _project.Subprojects.Count(x => x.IsVirtual); i > 0; i--)
            {
                columns.Add(new ColumnDefinition() { MinWidth = 100 });
            }

            //Headers

            rows.Add(new RowDefinition() { Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });

            // Row 0 is the auto-height header row added above, so label ids start at 1 and equal
            // the grid row; odd ids are zebra rows, e.g. rows 1 and 3 shaded, row 2 not.
            int id = 1;

            matrixItems.Add(new RowHeaderItem(id, TranslationManager.Instance.TranslateString("CheckList21Text")) { IsZebraRow = (id % 2 == 1) });
            rows.Add(new RowDefinition() { Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });
            id++;

            matrixItems.Add(new RowHeaderItem(id, TranslationManager.Instance.TranslateString("CheckList29Text")) { IsZebraRow = (id % 2 == 1) });
            rows.Add(new RowDefinition() { Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });
            id++;

            matrixItems.Add(new RowHeaderItem(id, TranslationManager.Instance.TranslateString("CheckList30Text")) { IsZebraRow = (id % 2 == 1) });
            rows.Add(new RowDefinition() { Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });
            id++;

            // Labels come from the project's values; each column's own value list must match it in
            // order and count for the rows to align.
            IList<ResultValue> valueList = _resultProvider.GetValueList(_project, _resultFieldList);
            foreach (var resultValue in valueList)
            {
                matrixItems.Add(new RowHeaderItem(id, resultValue.Identifier.Name) { IsZebraRow = (id % 2 == 1) });
                rows.Add(new RowDefinition() { Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto) });
                id++;
            }

            return Tuple.Create(matrixItems.AsEnumerable(), rows.AsEnumerable(), columns.AsEnumerable());
        }

        /// <summary>
        /// Numbering starts at 1 because column 0 holds the labels; a comparison subproject takes
        /// column 1 and moves the virtual subprojects to column 2 onward.
        /// </summary>
        private Tuple<IEnumerable<MatrixItem>, IEnumerable<RowDefinition>> BuildData()
        {
            List<MatrixItem> matrixItems = new List<MatrixItem>();
            List<RowDefinition> rows = new List<RowDefinition>();

            int column = 1;

            if (_compareSubproject != null)
            {
                AddColumn(matrixItems.Add, _compareSubproject, column, true);
                column++;
            }

            foreach (var subproject in _project.Subprojects)
            {
                if (subproject.IsVirtual)
                {
                    AddColumn(matrixItems.Add, subproject, column, false);
                    column++;
                }
            }

            return Tuple.Create(matrixItems.AsEnumerable(), rows.AsEnumerable());
        }

        private void AddColumn(Action<MatrixItem> addItem, SubprojectPresentationAdapter subproject, int col, bool isFixed)
        {
            // A fixed column passes a null subproject to every cell, so its cells have no editable
            // target, and IsFixedColumn marks them.
            SubprojectPresentationAdapter editableSubproject = isFixed ? null : subproject;
            // Row numbers mirror BuildHeaders: 1 delete cell, 2 generator composition, 3 status,
            // then result values from row 4.
            int row = 1;

            addItem(new DeleteMatrixItem(row, col, subproject.Subinstallations, editableSubproject) { IsZebraRow = (row % 2 == 1), IsFixedColumn = isFixed });
            row++;

            // Composition of Generators
            string compositionText = string.Empty;
            // Each generator becomes one line: 20 modules with manufacturer A and name B read "20
            // x A B", and a generator with neither part gives an empty line.
            compositionText = string.Join("\n", subproject.Generators.Select(generator =>
            {
                var tmp = string.Empty;
                if (generator.UsedModules.HasValue)
                {
                    tmp += string.Format("{0} x ", generator.UsedModules);
                }
                if (generator.PvModule != null)
                {
                    tmp += string.Format("{0} {1}", generator.PvModule.Manufacturer, generator.PvModule.Name);
                }
                return tmp;
            }));

            addItem(new CompareMatrixItem(row, col, compositionText, editableSubproject) { IsZebraRow = (row % 2 == 1), IsFixedColumn = isFixed });
            row++;

            // Status
            addItem(new StatusMatrixItem(row, col, subproject.SubprojectState, editableSubproject) { IsZebraRow = (row % 2 == 1), IsFixedColumn = isFixed });
            row++;

            IList<ResultValue> valueList = _resultProvider.GetValueList(subproject, _resultFieldList);
            // Calculations-Values
            foreach (ResultValue resultValue in valueList)
            {
                addItem(new ValueMatrixItem(row, col, resultValue.Value, editableSubproject) { IsZebraRow = (row % 2 == 1), IsFixedColumn = isFixed });
                row++;
            }
        }
    }
}
