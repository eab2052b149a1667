/*
 * Presents a paged grid of generator configurations, one column per module count, that the user
 * can page through, jump in, refresh and print. Each page is fetched from the MatrixBuilder as a
 * GeneratorMatrix of up to _columnCount columns and kept in _matrixData. BuildMatrixStructure then
 * flattens it into header and cell items exposed through MatrixGridSource. Every navigation path
 * ends the same way: store the lower and upper module counts, replace _matrixData, set
 * HasValidMatrix, then rebuild the grid source. The constructor subscribes to the generator's
 * PropertyChanged so a change of ModulesLeft reloads the grid, and Dispose removes that
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.ApplicationState;
using BraveVex.Commands;
using BraveVex.Templates;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Dialogs.GeneratorMatrix
{
    using GeneratorMatrix = RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix.GeneratorMatrix;

    public class GeneratorMatrixViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies both the matrix pages and the generator whose ModulesLeft drives the initial
        /// page.
        /// </summary>
        private MatrixBuilder _builder;
        /// <summary>
        /// Static, so one WPF print dialog is shared by every instance of this view model, and the
        /// queue and ticket picked in one print remain selected for the next.
        /// </summary>
        private static System.Windows.Controls.PrintDialog _printDialog = new System.Windows.Controls.PrintDialog();
        /// <summary>
        /// Number of columns requested per fetch, fixed at 30 in the constructor, so a page can
        /// hold more columns than the VisibleColumns shown at once.
        /// </summary>
        private int _columnCount;
        /// <summary>
        /// The page last fetched; navigation reads the ModuleCount of its columns to decide where
        /// the next fetch starts.
        /// </summary>
        private GeneratorMatrix _matrixData;
        /// <summary>
        /// Copied from every fetched matrix, together with the upper count, on each page change.
        /// </summary>
        private int? _lowerModuleCount;
        private int? _upperModuleCount;

        #region Properties
        private IMatrixGridSource matrixGridSource;
        public IMatrixGridSource MatrixGridSource
        {
            get { return matrixGridSource; }
            set { matrixGridSource = value; OnPropertyChanged(() => MatrixGridSource); }
        }

        /// <summary>
        /// Gates every navigation command and Print; set to false whenever the builder returns an
        /// empty matrix.
        /// </summary>
        private bool hasValidMatrix;
        public bool HasValidMatrix
        {
            get { return hasValidMatrix; }
            set { hasValidMatrix = value; OnPropertyChanged(() => HasValidMatrix); }
        }

        /// <summary>
        /// Decides what a ModulesLeft change does: true re-centres on the initial page, false
        /// refetches the current page.
        /// </summary>
        private bool autoUpdateMatrix;
        public bool AutoUpdateMatrix
        {
            get { return autoUpdateMatrix; }
            set { autoUpdateMatrix = value; OnPropertyChanged(() => AutoUpdateMatrix); }
        }

        private int? jumpToTargetCol;
        public int? JumpToTargetColumn
        {
            get { return jumpToTargetCol; }
            set { jumpToTargetCol = value; OnPropertyChanged(() => JumpToTargetColumn); }
        }

        /// <summary>
        /// Width of the on-screen window in columns: NextPage uses it to find the last visible
        /// column, PreviousPage and JumpToColumn pass it, or half of it, to the builder.
        /// </summary>
        private int visibleColumns;
        public int VisibleColumns
        {
            get { return visibleColumns; }
            set { visibleColumns = value; OnPropertyChanged(() => VisibleColumns); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// VisibleColumns and _columnCount are set before InitialPage runs, because the first fetch
        /// already depends on both values.
        /// </summary>
        public GeneratorMatrixViewModel(MatrixBuilder builder, GeneratorMatrixDialog parent)
        {
            _builder = builder;
            _builder.Generator.PropertyChanged += OnGeneratorPropertyChanged;
            _columnCount = 30;
            Title = _builder.Generator.Name;
            VisibleColumns = 11;
            InitialPage();
        }
        #endregion
        #region Methods
        protected override void Dispose(bool isDisposing)
        {
            // Unsubscribing stops the generator from calling back into a disposed view model, and
            // from keeping it referenced through the handler.
            if (isDisposing)
                _builder.Generator.PropertyChanged -= OnGeneratorPropertyChanged;
            base.Dispose(isDisposing);
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(
                GeneratorMatrixCommands.NextPage,
                () => HasValidMatrix,
                () => NextPage());

            commandHandler.Register(
                GeneratorMatrixCommands.PreviousPage,
                () => HasValidMatrix,
                () => PreviousPage());

            commandHandler.Register(
                GeneratorMatrixCommands.FirstPage,
                () => HasValidMatrix,
                () => FirstPage());

            // ModulesLeft of null counts as 0 here, so the command stays disabled unless modules
            // are actually left.
            commandHandler.Register(
                GeneratorMatrixCommands.InitialPage,
                () => HasValidMatrix && _builder.Generator.ModulesLeft.GetValueOrDefault(0) > 0,
                () => InitialPage());

            // The can-execute check rejects null and non-positive targets, so x.Value is only read
            // once x has passed it.
            commandHandler.Register(
                GeneratorMatrixCommands.JumpTo,
                (int? x) => (x != null && x > 0 && HasValidMatrix),
                x => JumpToColumn(x.Value));

            commandHandler.Register<long?>(SubinstallationCommands.ShowInverterInfoDialog, x => ShowSpecificationsForInverter(x));
            // The command parameter is the view, whose on-screen grid control gives Print the
            // layout to copy.
            commandHandler.Register<GeneratorMatrixView>(GeneratorMatrixCommands.Print, x => HasValidMatrix, x => Print(x));

            commandHandler.Register(GeneratorMatrixCommands.Help, ShowHelpWindow);


        }

        /// <summary>
        /// Refetches from the module count of the current first column, keeping the user's position
        /// after the generator changes. With no columns there is no position to keep, so it falls
        /// back to InitialPage.
        /// </summary>
        private void RefreshPage()
        {
            if (_matrixData.Columns.Count == 0)
            {
                InitialPage();
                return;
            }
            using (MouseStateIndicator.Busy)
            {
                GeneratorMatrix matrix = null;
                // Example: if the first column shows 14 modules, the page is reloaded starting at
                // 14 with 30 columns.
                matrix = _builder.GetMatrixAfterModules(_matrixData.Columns[0].ModuleCount, _columnCount);
                _lowerModuleCount = matrix.LowerModuleCount;
                _upperModuleCount = matrix.UpperModuleCount;
                _matrixData = matrix;
                HasValidMatrix = !matrix.IsEmpty;
                MatrixGridSource = BuildMatrixStructure();
            }
        }

        /// <summary>
        /// Starts the next page one module past the last visible column. Example: with
        /// VisibleColumns 11 and a 30-column page whose column 10 has ModuleCount 20, the new page
        /// starts at 21. With only 5 columns fetched, the index is clamped to 4.
        /// </summary>
        private void NextPage()
        {
            using (MouseStateIndicator.Busy)
            {
                var index = VisibleColumns - 1;
                if (index >= _matrixData.Columns.Count)
                    index = _matrixData.Columns.Count - 1;
                GeneratorMatrix matrix = null;
                matrix = _builder.GetMatrixAfterModules(_matrixData.Columns[index].ModuleCount + 1, _columnCount);
                _lowerModuleCount = matrix.LowerModuleCount;
                _upperModuleCount = matrix.UpperModuleCount;
                _matrixData = matrix;
                HasValidMatrix = !matrix.IsEmpty;
                MatrixGridSource = BuildMatrixStructure();
            }
        }
        /// <summary>
        /// Asks for a window around the module count just before the current first column, passing
        /// the full VisibleColumns where JumpToColumn passes only half.
        /// </summary>
        private void PreviousPage()
        {
            using (MouseStateIndicator.Busy)
            {
                GeneratorMatrix matrix = null;
                matrix = _builder.GetMatrixAroundModules(_matrixData.Columns[0].ModuleCount - 1, this.VisibleColumns, _columnCount);
                _lowerModuleCount = matrix.LowerModuleCount;
                _upperModuleCount = matrix.UpperModuleCount;
                _matrixData = matrix;
                HasValidMatrix = !matrix.IsEmpty;
                MatrixGridSource = BuildMatrixStructure();
            }

        }
        /// <summary>
        /// Always restarts the grid at a module count of 1.
        /// </summary>
        private void FirstPage()
        {
            using (MouseStateIndicator.Busy)
            {
                GeneratorMatrix matrix = null;
                matrix = _builder.GetMatrixAfterModules(1, _columnCount);
                _lowerModuleCount = matrix.LowerModuleCount;
                _upperModuleCount = matrix.UpperModuleCount;
                _matrixData = matrix;
                HasValidMatrix = !matrix.IsEmpty;
                MatrixGridSource = BuildMatrixStructure();
            }
        }

        /// <summary>
        /// The target is handed to the builder as a module count. Dividing by 2.0 avoids integer
        /// division, so VisibleColumns 11 gives ceil(5.5) = 6 and VisibleColumns 10 gives 5.
        /// </summary>
        private void JumpToColumn(int targetColumn)
        {
            using (MouseStateIndicator.Busy)
            {
                GeneratorMatrix matrix = null;
                matrix = _builder.GetMatrixAroundModules(targetColumn, (int)Math.Ceiling(this.VisibleColumns / 2.0), _columnCount);
                _lowerModuleCount = matrix.LowerModuleCount;
                _upperModuleCount = matrix.UpperModuleCount;
                _matrixData = matrix;
                HasValidMatrix = !matrix.IsEmpty;
                MatrixGridSource = BuildMatrixStructure();
            }
        }

        /// <summary>
        /// Centres on ModulesLeft. A null value becomes 1, and 0 or negative values are raised to
        /// 1, so the jump target is always positive. Example: ModulesLeft 24 jumps to 24.
        /// </summary>
        private void InitialPage()
        {
            JumpToColumn(Math.Max(1, _builder.Generator.ModulesLeft.GetValueOrDefault(1)));
        }
        /// <summary>
        /// Public entry for callers outside this class; it discards the current position and
        /// re-centres on ModulesLeft.
        /// </summary>
        public void InvertersChanged()
        {
            InitialPage();
        }
        private void OnGeneratorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ModulesLeft, matched as a literal string, triggers a reload; all other
            // generator property changes are ignored.
            if (e.PropertyName == "ModulesLeft")
            {
                if (AutoUpdateMatrix)
                    InitialPage();
                else
                    RefreshPage();
            }
        }

        private void ShowSpecificationsForInverter(long? managedId)
        {
            // Reading managedId.Value requires a non-null id, since the command registration
            // passes the parameter through unchecked.
            var invTypePA = App.BusinessAccess.PresentationAdapterFactory.GetAdapter<InverterTypePresentationAdapter>(managedId.Value, false);
            var dialog = new InverterInfoDialog(invTypePA);
            dialog.RunOnce();
        }

        /// <summary>
        /// Flattens _matrixData into one list: a top-left placeholder, row headers numbered from 1,
        /// then for each column a header numbered from 1 followed by one cell per element. Valid
        /// elements become ValidCell with the element; invalid ones become InvalidCell with only
        /// the position. Example: 2 rows and 3 columns give 1 + 2 + 3 × (1 + 2) = 12 items. Returns
        /// null when no matrix is loaded.
        /// </summary>
        private IMatrixGridSource BuildMatrixStructure()
        {
            IMatrixGridSource result = null;
            if (_matrixData != null)
            {
                var matrixCells = new List<MatrixItem>();
                matrixCells.Add(new TopLeftEmptyHeaderItem());

                int j = 1;
                foreach (var inverterType in _matrixData.RowDescriptions)
                {
                    matrixCells.Add(
                        new RowHeaderMatrixItem(j, inverterType));
                    j++;
                }

                int k = 1;
                foreach (var column in _matrixData.Columns)
                {
                    matrixCells.Add(
                        new ColumnHeaderMatrixItem(k, column));
                    // Row numbering restarts at 1 for every column, so each cell lines up with the
                    // row header of the same index.
                    j = 1;
                    foreach (var element in column.Elements)
                    {
                        if (element.IsValid)
                            matrixCells.Add(new ValidCell(j, k, element));
                        else
                            matrixCells.Add(new InvalidCell(j, k));
                        j++;
                    }

                    k++;
                }

                result = new MatrixGridSourceSimple
                {
                    MatrixItems = matrixCells
                };
            }
            return result;
        }
        /// <summary>
        /// Does nothing unless the system print dialog is confirmed. The preview is built from a
        /// fresh grid control and is only sent to the printer if the preview dialog's result is
        /// true.
        /// </summary>
        public void Print(GeneratorMatrixView view)
        {
            var msDlgResult = _printDialog.ShowDialog();
            if (msDlgResult == true)
            {
                PrintPreviewDialog dialog;
                using (MouseStateIndicator.Wait)
                {
                    // A separate control is built from the shared MatrixGridTemplate resource,
                    // copying sizing, clip rectangle, resources and the current grid source from
                    // the visible control so the printout matches the screen.
                    var printWindow = new MatrixGridControl
                        {
                            Template = Application.Current.Resources["MatrixGridTemplate"] as ControlTemplate,
                            FirstColumnDefinition = view.GeneratorMatrixControl.FirstColumnDefinition,
                            FirstRowDefinition = view.GeneratorMatrixControl.FirstRowDefinition,
                            CellWidthDefinition = view.GeneratorMatrixControl.CellWidthDefinition,
                            CellHeightDefinition = view.GeneratorMatrixControl.CellHeightDefinition,
                            ClipRectangle = view.GeneratorMatrixControl.ClipRectangle,
                            Resources = view.Resources,
                            MatrixGridSource = MatrixGridSource
                        };
                    // The preview header shows the generator's module manufacturer and name, the
                    // application version and the current time.
                    dialog = new PrintPreviewDialog
                        {
                            Headline = Translator.TranslateString("dlgVorschlagText"),
                            ManufacturerName = _builder.Generator.PvModule.Manufacturer,
                            ModuleName = _builder.Generator.PvModule.Name,
                            Version = Application.ResourceAssembly.GetName().Version,
                            Date = DateTime.Now
                        };

                    // The document is laid out with the capabilities of the queue and ticket
                    // chosen in the print dialog just shown.
                    dialog.Document =
                        PrintPreviewDialog.CreateDocument(
                            printWindow,
                            dialog,
                            _printDialog.PrintQueue.GetPrintCapabilities(_printDialog.PrintTicket));
                }
                dialog.RunOnce();

                if (dialog.Result)
                    using (MouseStateIndicator.Wait)
                    {
                        // Printing reuses the same print dialog, so the output goes to the queue
                        // the user picked.
                        _printDialog.PrintDocument(dialog.Document.DocumentPaginator, Translator.TranslateString("dlgVorschlagText"));
                    }
            }
        }
        private void ShowHelpWindow()
        {
            var dialog = new GeneratorMatrixHelpDialog();
            dialog.RunOnce();
        }
        #endregion
    }
}
