/*
 * Represents one grid cell as a DependencyObject whose position, span, interaction flags and
 * content are all dependency properties that templates can bind to. Clone builds a new item with
 * the same row, column and Value. Copy then takes over the spans as plain values and binds the
 * four interaction flags two-way to the source, so hovering or selecting either item shows on
 * both.
 */
using System.Windows;
using System.Windows.Data;

namespace BraveVex.UserControls.MatrixGrid
{
    /// <summary>
    /// Entspricht einer Zelle innerhalb eines <see cref="MatrixGrid"/>.
    /// </summary>
    /// <remarks>
    /// Für <see cref="MatrixItem"/> wird ein <see cref="DataTemplate"/> benötigt, der zur Laufzeit anhand des DataTypen geladen wird.
    /// </remarks>
    public class MatrixItem : DependencyObject, System.ICloneable
    {
        /// <summary>
        /// Row and column default to 0; both constructors overwrite them.
        /// </summary>
        public static readonly DependencyProperty GridRowProperty = DependencyProperty.Register("GridRow", typeof(int), typeof(MatrixItem), new UIPropertyMetadata(0));
        public static readonly DependencyProperty GridColumnProperty = DependencyProperty.Register("GridColumn", typeof(int), typeof(MatrixItem), new UIPropertyMetadata(0));

        /// <summary>
        /// Spans default to 1, and both constructors set 1 again explicitly.
        /// </summary>
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.Register("RowSpan", typeof(int), typeof(MatrixItem), new UIPropertyMetadata(1));
        public static readonly DependencyProperty ColSpanProperty = DependencyProperty.Register("ColSpan", typeof(int), typeof(MatrixItem), new UIPropertyMetadata(1));

        /// <summary>
        /// These four flags start false and are the ones Copy binds to a source item.
        /// </summary>
        public static readonly DependencyProperty IsHoveredProperty = DependencyProperty.Register("IsHovered", typeof(bool), typeof(MatrixItem), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(MatrixItem), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsRowSelectionProperty = DependencyProperty.Register("IsRowSelection", typeof(bool), typeof(MatrixItem), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsColumnSelectionProperty = DependencyProperty.Register("IsColumnSelection", typeof(bool), typeof(MatrixItem), new UIPropertyMetadata(false));

        /// <summary>
        /// The default is boolean false, not null, so an item made with the two-argument
        /// constructor reports false as its Value until one is set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(MatrixItem), new UIPropertyMetadata(false));

        public int GridRow
        {
            get { return (int)GetValue(GridRowProperty); }
            set { SetValue(GridRowProperty, value); }
        }

        public int GridColumn
        {
            get { return (int)GetValue(GridColumnProperty); }
            set { SetValue(GridColumnProperty, value); }
        }

        public int RowSpan
        {
            get { return (int)GetValue(RowSpanProperty); }
            set { SetValue(RowSpanProperty, value); }
        }

        public int ColSpan
        {
            get { return (int)GetValue(ColSpanProperty); }
            set { SetValue(ColSpanProperty, value); }
        }

        public bool IsHovered
        {
            get { return (bool)GetValue(IsHoveredProperty); }
            set { SetValue(IsHoveredProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsRowSelection
        {
            get { return (bool)GetValue(IsRowSelectionProperty); }
            set { SetValue(IsRowSelectionProperty, value); }
        }

        public bool IsColumnSelection
        {
            get { return (bool)GetValue(IsColumnSelectionProperty); }
            set { SetValue(IsColumnSelectionProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public MatrixItem(int rowIndex, int colIndex, object value)
        {
            this.GridRow = rowIndex;
            this.GridColumn = colIndex;
            this.Value = value;
            this.RowSpan = 1;
            this.ColSpan = 1;
        }

        public MatrixItem(int rowIndex, int colIndex)
        {
            this.GridRow = rowIndex;
            this.GridColumn = colIndex;
            this.RowSpan = 1;
            this.ColSpan = 1;
        }

        /// <summary>
        /// Subclasses override this to keep their concrete type; the clone holds the same Value
        /// object reference as the source.
        /// </summary>
        public virtual object Clone()
        {
            MatrixItem m = new MatrixItem(GridRow, GridColumn, Value);
            m.Copy(this);

            return m;
        }

        /// <summary>
        /// GridRow, GridColumn and Value are left alone because Clone passes them to the
        /// constructor. Spans are copied once, so later span changes on the source do not reach the
        /// copy, while the flag bindings keep both items in step.
        /// </summary>
        protected void Copy(MatrixItem item)
        {
            this.RowSpan = item.RowSpan;
            this.ColSpan = item.ColSpan;

            Binding(IsHoveredProperty, item);
            Binding(IsSelectedProperty, item);
            Binding(IsRowSelectionProperty, item);
            Binding(IsColumnSelectionProperty, item);
        }

        /// <summary>
        /// The path is the property's registered name, e.g. "IsSelected", resolved on the source
        /// item; TwoWay makes a change on this item write back to the source too. Setting the
        /// binding replaces any local value this item had for that property.
        /// </summary>
        private void Binding(DependencyProperty dp, MatrixItem item)
        {
            Binding binding = new Binding(dp.Name);
            binding.Mode = BindingMode.TwoWay;
            binding.Source = item;

            BindingOperations.SetBinding(this, dp, binding);
        }
    }
}
