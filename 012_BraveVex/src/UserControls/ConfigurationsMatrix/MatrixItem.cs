/*
 * Base type for cells of a configuration matrix: each item carries its grid position, hover and
 * selection flags, and an untyped payload in Value. Position and flags are dependency properties
 * so bindings can follow them, while Value is a plain property without change notification.
 * Subclasses expose Value under a typed getter by casting it.
 */
using BraveVex.Dialogs;
using BraveVex.Workbench.ProjectComponents;
using System.Windows;
using System.Windows.Media.Effects;
using Microsoft.Win32;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
    public abstract class MatrixItem : DependencyObject
    {
        /// <summary>
        /// Row and column default to 0 and the hover and selection flags to false; the constructor
        /// always overwrites the position.
        /// </summary>
        public static readonly DependencyProperty GridRowProperty      = DependencyProperty.Register("GridRow",      typeof(int),  typeof(MatrixItem), new UIPropertyMetadata(0));
        public static readonly DependencyProperty GridColumnProperty   = DependencyProperty.Register("GridColumn",   typeof(int),  typeof(MatrixItem), new UIPropertyMetadata(0));
        public static readonly DependencyProperty IsHoveredProperty    = DependencyProperty.Register("IsHovered",    typeof(bool), typeof(MatrixItem), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsSelectedProperty   = DependencyProperty.Register("IsSelected",   typeof(bool), typeof(MatrixItem), new UIPropertyMetadata(false));

        public int GridRow   { get { return (int)GetValue(GridRowProperty); }      set { SetValue(GridRowProperty, value); } }
        public int GridColumn{ get { return (int)GetValue(GridColumnProperty); }   set { SetValue(GridColumnProperty, value); } }
        public bool IsHovered{ get { return (bool)GetValue(IsHoveredProperty); }   set { SetValue(IsHoveredProperty, value); } }
        public bool IsSelected{ get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }

        /// <summary>
        /// Set by the constructor; the typed getters in subclasses cast it, so it must hold the
        /// type they expect or be null.
        /// </summary>
        public object Value { get; set; }

        
        public MatrixItem(int rowIndex, int colIndex, object value)
        {
            GridRow = rowIndex;
            GridColumn = colIndex;
            Value = value;
        }
    }
}
