/*
 * Header cell whose Value is a GeneratorItem, exposed as Generator by casting Value; position and
 * flags come from MatrixItem.
 */
using BraveVex.Dialogs;
using BraveVex.Commands;
using BraveVex.Workbench.ProjectComponents;

namespace BraveVex.UserControls.ConfigurationsMatrix
{
        public class GeneratorHeaderItem : MatrixItem
        {
            public GeneratorHeaderItem(int rowIndex, int colIndex, GeneratorItem value)
                : base(rowIndex, colIndex, value) { }

            public GeneratorItem Generator { get { return (GeneratorItem)Value; } }
        }
}
