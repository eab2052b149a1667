/*
 * Header cell always at row 0, column 0 with a null Value; Clone builds a fresh one and applies
 * Copy from this item.
 */
using System.Windows;
using Microsoft.Win32;
using BraveVex.Dialogs;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.MatrixGrid
{
    public class TopLeftEmptyHeaderItem : MatrixItem
    {
        public TopLeftEmptyHeaderItem() : base(0, 0, null) { }

        public override object Clone()
        {
            var item = new TopLeftEmptyHeaderItem();
            item.Copy(this);
            return item;
        }
    }
}
