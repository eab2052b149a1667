/*
 * Helpers that build new column and row definitions carrying over the sizing, size-sharing, style,
 * focus, cursor and tooltip settings of an existing one. In WPF a definition belongs to a single
 * grid, so a copy is what can be added to another grid.
 */
using System.Windows.Controls;

namespace BraveVex.UserControls.MatrixGrid
{
    internal static class GridTools
    {
        /// <summary>
        /// Called as an extension on a ColumnDefinition. Only the listed properties are copied;
        /// anything else, such as values set through other dependency properties, stays at its
        /// default on the copy.
        /// </summary>
        public static ColumnDefinition CloneColumnDefinition(this ColumnDefinition col)
        {
            var colCopy = new ColumnDefinition
            {
                AllowDrop = col.AllowDrop,
                Cursor = col.Cursor,
                Focusable = col.Focusable,
                FocusVisualStyle = col.FocusVisualStyle,
                ForceCursor = col.ForceCursor,
                IsEnabled = col.IsEnabled,
                Language = col.Language,
                MaxWidth = col.MaxWidth,
                MinWidth = col.MinWidth,
                OverridesDefaultStyle = col.OverridesDefaultStyle,
                SharedSizeGroup = col.SharedSizeGroup,
                Style = col.Style,
                ToolTip = col.ToolTip,
                Width = col.Width
            };
            return colCopy;
        }

        /// <summary>
        /// This one is not declared as an extension, so it is called as
        /// GridTools.CloneRowDefinition(row). It copies the same set of properties as the column
        /// helper, with the height and its limits in place of the width.
        /// </summary>
        public static RowDefinition CloneRowDefinition(RowDefinition row)
        {
            var rowCopy = new RowDefinition
            {
                AllowDrop = row.AllowDrop,
                Cursor = row.Cursor,
                Focusable = row.Focusable,
                FocusVisualStyle = row.FocusVisualStyle,
                ForceCursor = row.ForceCursor,
                IsEnabled = row.IsEnabled,
                Language = row.Language,
                MaxHeight = row.MaxHeight,
                MinHeight = row.MinHeight,
                OverridesDefaultStyle = row.OverridesDefaultStyle,
                SharedSizeGroup = row.SharedSizeGroup,
                Style = row.Style,
                ToolTip = row.ToolTip,
                Height = row.Height
            };
            return rowCopy;
        }
    }
}
