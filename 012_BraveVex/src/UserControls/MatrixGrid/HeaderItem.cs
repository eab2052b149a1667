/*
 * Header cell fixed to row 0 at a given column. Clone builds a new item with the same column and
 * Value, then calls Copy with this item on it.
 */
using System.Windows;
using Microsoft.Win32;
using BraveVex.Dialogs;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.MatrixGrid
{
    public class HeaderItem : MatrixItem
    {
        public HeaderItem(int col, object value)
            : base(0, col, value)
        { }

        public override object Clone()
        {
            var item = new HeaderItem(GridColumn, Value);
            item.Copy(this);
            return item;
        }
    }
}
