namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using RENMENO.EvbeZa.Domain.ProjectEntities;

    /// <summary>
    /// Represents an item of a ManufacturerIndex.
    /// </summary>
    public partial class ManufacturerIndexItem : IndexItemBase<Guid>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManufacturerIndexItem"/> class.
        /// </summary>
        public ManufacturerIndexItem()
        {
        }
    }

    /// <summary>
    /// Helper class to handle a list of ManufacturerIndexItem objects.
    /// </summary>
    public partial class ManufacturerIndex : List<ManufacturerIndexItem>
    {
        /// <summary>
        /// Creates an instance of ManufacturerIndexItem.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <param name="name">The name.</param>
        /// <param name="isUserDefined">If true, this is a user defined item.</param>
        /// <returns>A new, initialized object.</returns>
        public static ManufacturerIndexItem CreateItem(Guid id, string name, bool isUserDefined)
        {
            // Fills ID, Name and IsUserDefined without checking them, so a null name is stored as
            // it is.
            return new ManufacturerIndexItem
            {
                ID = id,
                Name = name,
                IsUserDefined = isUserDefined
            };
        }

        /// <summary>
        /// Creates an instance of ManufacturerIndexItem.
        /// </summary>
        /// <param name="manufacturer">The manifacturer.</param>
        /// <returns>A new, initialized object.</returns>
        public static ManufacturerIndexItem CreateItem(ModuleManufacturer manufacturer)
        {
            // Maps a module manufacturer onto an index item. A null manufacturer throws when its
            // properties are read.
            return CreateItem(manufacturer.ModuleManufacturerID, manufacturer.Name, manufacturer.IsUserDefined);
        }
    }
}
