using System;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs.ModuleTypeTree
{
    /// <summary>
    /// Represents a <see cref="ModuleTypeIndexItem"/> as view item of a tree view.
    /// </summary>
    public class ModuleTypeTreeViewItem : AbstractTreeViewItem
    {
        /// <summary>
        /// Gets a value indicating whether this instance is user defined.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is user defined; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserDefined { get; private set; }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        public Guid ID { get; private set; }

        #region --- CTORs ---

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleTypeTreeViewItem"/> class.
        /// </summary>
        /// <param name="moduleType">The module type.</param>
        public ModuleTypeTreeViewItem(ModuleTypeIndexItem moduleType)
            : this(moduleType.Name, moduleType.ID, moduleType.IsUserDefined)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleTypeTreeViewItem"/> class.
        /// </summary>
        /// <param name="moduleType">The module type.</param>
        public ModuleTypeTreeViewItem(ModuleTypePresentationAdapter moduleType)
            : this(moduleType.Name, moduleType.ModuleTypeID, moduleType.IsUserDefined)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleTypeTreeViewItem"/> class.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="id">The ID.</param>
        /// <param name="isUserDefined">if set to <c>true</c> this instance is user defined.</param>
        public ModuleTypeTreeViewItem(string header, Guid id, bool isUserDefined)
            : base(header)
        {
            // Both constructors above map their source onto this one; the presentation adapter
            // supplies ModuleTypeID as the ID.
            IsUserDefined = isUserDefined;
            // Tree items are identified by ID rather than header, since two module types can share
            // a name.
            ID = id;
        }
        #endregion
    }
}
