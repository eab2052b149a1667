/*
 * A manufacturer node in a module type tree, holding its Guid, a user-defined flag and a notifying
 * list of module type child nodes. The two adapter-based constructors copy name, ID and flag into
 * the third, which passes the name to the base as the header.
 */
namespace BraveVex.Dialogs.ModuleTypeTree
{
    using System;

    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain.ObjectIndices;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

    public class ManufacturerTreeViewItem : AbstractTreeViewItem
    {
        public ManufacturerTreeViewItem(HierarchicalManufacturerIndexItem manufacturer)
            : this(manufacturer.Name, manufacturer.ID, manufacturer.IsUserDefined)
        {
        }

        public ManufacturerTreeViewItem(ModuleManufacturerPresentationAdapter manufacturer)
            : this(manufacturer.Name, manufacturer.ModuleManufacturerID, manufacturer.IsUserDefined)
        {
        }

        public ManufacturerTreeViewItem(string header, Guid id, bool isUserDefined)
            : base(header)
        {
            // The list starts empty; this class adds no modules, so child nodes appear only when
            // added to it after construction.
            this.Modules = new NotifyingArrayList<ModuleTypeTreeViewItem>();
            this.IsUserDefined = isUserDefined;
            this.ID = id;
        }

        public bool IsUserDefined { get; private set; }

        public Guid ID { get; private set; }

        public NotifyingArrayList<ModuleTypeTreeViewItem> Modules { get; private set; }
    }
}
