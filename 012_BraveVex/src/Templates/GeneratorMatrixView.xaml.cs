/*
 * Code-behind for the generator matrix view. Border mouse events mark the MatrixItem under the
 * pointer as hovered or selected, and a double click runs the add-subinstallation command. On size
 * or data context changes, it finds the grid's scroll content presenter, counts the whole cell
 * columns that fit beside the first column, and clips the control to that width.
 */
using System.Windows.Controls;
using BraveVex.Commands;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Templates
{
    public partial class GeneratorMatrixView
    {
        private ScrollContentPresenter _scrollContentPresenter;

        /// <summary>
        /// Registered without metadata, so it reads 0 until a clip has been computed.
        /// </summary>
        public static readonly DependencyProperty VisibleColumnsProperty = DependencyProperty.Register("VisibleColumns", typeof(int), typeof(GeneratorMatrixView));
        public int VisibleColumns
        {
            get { return (int)GetValue(VisibleColumnsProperty); }
            set { SetValue(VisibleColumnsProperty, value); }
        }
        public GeneratorMatrixView()
        {
            InitializeComponent();
        }

        private void OnBorderMouseDown(object sender, MouseButtonEventArgs e)
        {
            object dataContext = ((Border)sender).DataContext;
            if (dataContext is MatrixItem)
            {
                ((MatrixItem)dataContext).IsSelected = true;
            }
            // ClickCount is 2 only on the second press of a double click; each press has already
            // marked the item selected above.
            if (e.ClickCount == 2)
            {
                GeneratorMatrixCommands.AddSubinstallaton.Execute(GeneratorMatrixControl.SelectedValue, this);
            }
        }

        private void OnBorderMouseEnter(object sender, MouseEventArgs e)
        {
            object dataContext = ((Border)sender).DataContext;
            if (dataContext is MatrixItem)
            {
                ((MatrixItem)dataContext).IsHovered = true;
            }
        }

        private void OnBorderMouseLeave(object sender, MouseEventArgs e)
        {
            object dataContext = ((Border)sender).DataContext;
            if (dataContext is MatrixItem)
            {
                ((MatrixItem)dataContext).IsHovered = false;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first T, matching Name when childName is
        /// non-empty. A T with a different name is skipped without searching below it, while a
        /// non-T is searched recursively. Returns null for a null parent or when nothing matches.
        /// </summary>
        private T FindChild<T>(DependencyObject parent, string childName) where T : FrameworkElement
        {
            if (parent == null) return null;
            T childElement = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int index = 0; index < childrenCount; index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                T t = child as T;
                if (t == null)
                {
                    childElement = FindChild<T>(child, childName);
                    if (childElement != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    if (frameworkElement == null || frameworkElement.Name != childName)
                    {
                        continue;
                    }
                    childElement = (T)child;
                    break;
                }
                else
                {
                    childElement = (T)child;
                    break;
                }
            }
            return childElement;
        }

        private void ClipGeneratorMatrixControl()
        {
            // The presenter is looked up once and cached; while it is not found, each call retries
            // the search.
            if (_scrollContentPresenter == null)
            {
                _scrollContentPresenter = FindChild<ScrollContentPresenter>(GeneratorMatrixControl, "MatrixGridScrollContentPresenter");
            }
            if (_scrollContentPresenter != null)
            {
                // The cast truncates to whole columns. Example: viewport 500, first column 100,
                // cell 60 gives 400 / 60 = 6.67, so 6 columns and a clip width of 100 + 6 * 60 =
                // 460, with a fixed clip height of 100000.
                VisibleColumns = (int)((_scrollContentPresenter.ViewportWidth - GeneratorMatrixControl.FirstColumnDefinition.Width.Value) / GeneratorMatrixControl.CellWidthDefinition.Width.Value);
                GeneratorMatrixControl.ClipRectangle = new Rect(0, 0, GeneratorMatrixControl.FirstColumnDefinition.Width.Value + VisibleColumns * GeneratorMatrixControl.CellWidthDefinition.Width.Value, 100000);
            }
        }

        private void GeneratorMatrixControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ClipGeneratorMatrixControl();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClipGeneratorMatrixControl();
        }
    }
}
