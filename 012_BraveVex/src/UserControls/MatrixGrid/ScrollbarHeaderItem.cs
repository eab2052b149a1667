/*
 * Header cell fixed to row 0, with or without a Value. Clone creates a new item at the same column
 * with the same Value, then applies Copy from this item.
 */
using System.Windows;
using Microsoft.Win32;
using BraveVex.Dialogs;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.MatrixGrid
{
    public class ScrollbarHeaderItem : MatrixItem
    {
        public ScrollbarHeaderItem(int col, object value)
            : base(0, col, value)
        { }

        public ScrollbarHeaderItem(int col)
            : base(0, col, null)
        { }

        public override object Clone()
        {
            var item = new ScrollbarHeaderItem(GridColumn, Value);
            item.Copy(this);
            return item;
        }
    }
}
