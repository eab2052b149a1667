/*
 * Turns a hierarchical module type index into a two-level tree of view-model items. Each index
 * entry becomes one manufacturer node, holding one module node per item in that entry.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ObjectIndices;

namespace BraveVex.Dialogs.ModuleTypeTree
{
    internal static class ViewModelTreeBuilder
    {
        public static IList<ManufacturerTreeViewItem> BuildModuleTypeTree(HierarchicalModuleTypeIndex index)
        {
            // ToList builds every node once, so later enumerations of the returned list do not
            // rebuild the nodes.
            return index.Select(x =>
                                    {
                                        ManufacturerTreeViewItem tree = new ManufacturerTreeViewItem(x);
                                        foreach (var item in x.Items)
                                        {
                                            tree.Modules.Add(new ModuleTypeTreeViewItem(item));
                                        }
                                        return tree;
                                    }).ToList();
        }
    }
}
