/*
 * A Grid whose row and column definitions are rebuilt from a ConfigurationsMatrix held in a
 * change-notifying wrapper. Assigning the Matrix dependency property the first time subscribes to
 * the wrapper's PropertyChanged and builds the layout. After that, swapping the matrix inside the
 * wrapper triggers a rebuild, while assigning another wrapper throws. The layout is one
 * auto-height header row plus one auto row per matrix row, and one column per header item:
 * star-sized for the five data header types and auto-sized for trash and any other item.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RENMENO.EvbeZa.Common;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
    /// <summary>
    /// Lets the grid follow a new matrix without the dependency property value itself changing,
    /// since the grid accepts that value only once.
    /// </summary>
    internal class MatrixReferenceWrapper : AbstractChangeNotifying
    {
        private ConfigurationsMatrix matrixReference;
        
        public ConfigurationsMatrix MatrixReference 
        { 
            get
            {
                return matrixReference;
            }

            set
            {
                matrixReference = value;
                // This notification is what makes MatrixGrid rebuild its definitions.
                OnPropertyChanged(() => MatrixReference);
            }
        }
    }

    public class MatrixGrid : Grid
    {
        /// <summary>
        /// Registered under the name "MatrixRow" rather than "Matrix"; the CLR accessor below is
        /// internal.
        /// </summary>
        public static readonly DependencyProperty MatrixProperty =
            DependencyProperty.Register("MatrixRow", typeof(MatrixReferenceWrapper), typeof(MatrixGrid), new PropertyMetadata(null, OnMatrixChanged));

        internal MatrixReferenceWrapper Matrix
        {
            get { return (MatrixReferenceWrapper)GetValue(MatrixProperty); }
            set { SetValue(MatrixProperty, value); }
        }

        /// <summary>
        /// Becomes true once the first wrapper is accepted. Any later change of Matrix then throws.
        /// </summary>
        private bool isSealed;

        private static void OnMatrixChanged(DependencyObject d, DependencyPropertyChangedEventArgs 
e)
        {
            ((MatrixGrid)d).SetMatrixReference((MatrixReferenceWrapper)e.NewValue);
        }

        /// <summary>
        /// Subscribes to the wrapper before sealing and building, so later swaps of the wrapped
        /// matrix reach OnMatrixReferencePropertyChanged.
        /// </summary>
        private void SetMatrixReference(MatrixReferenceWrapper matrixReference)
        {
            if (!isSealed)
            {
                matrixReference.PropertyChanged += OnMatrixReferencePropertyChanged;
                isSealed = true;
                InitGrid(matrixReference.MatrixReference);
            }
            else
            {
                throw new System.InvalidOperationException("Grid is sealed!");
            }
        }

        /// <summary>
        /// Any property notification from the wrapper, whatever its name, causes a full rebuild
        /// from the current MatrixReference.
        /// </summary>
        private void OnMatrixReferencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InitGrid(((MatrixReferenceWrapper)sender).MatrixReference);
        }

        /// <summary>
        /// Clears both collections first, so repeated calls replace the layout rather than append
        /// to it. A null matrix leaves the grid with no definitions. Example: a header of TopLeft,
        /// Generator, Efficiency, Trash with 3 rows gives 4 columns (three equal star shares and
        /// one auto) and 4 rows.
        /// </summary>
        private void InitGrid(ConfigurationsMatrix matrix)
        {
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            if (matrix != null)
            {
                // first row only defined by AUTO height
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Columns follow header order, one per item.
                foreach (var currentHeaderItem in matrix.Header)
                {
                    if (currentHeaderItem is TopLeftHeaderItem)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
                    }
                    else if (currentHeaderItem is GeneratorHeaderItem)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
                    }
                    else if (currentHeaderItem is PeakPowerHeaderItem)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
                    }
                    else if (currentHeaderItem is PowerRatioHeaderItem)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
                    }
                    else if (currentHeaderItem is EfficiencyHeaderItem)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });
                    }
                    else if (currentHeaderItem is TrashHeaderItem)
                    {
                        // Trash and unrecognised header items size to their content instead of
                        // sharing the remaining width.
                        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    }
                    else
                    {
                        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    }
                }

                // Only the number of rows matters here; each one gets an auto-height row below the
                // header row.
                foreach (var currentMatrixRow in matrix.Rows)
                {
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixGrid"/> class.
        /// </summary>
        public MatrixGrid()
        {
        }
    }
}
