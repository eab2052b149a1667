/*
 * A list of hierarchical manufacturer index items, with factories that build an item from raw
 * values or from a ModuleManufacturer.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
		public class HierarchicalModuleTypeIndex : List<HierarchicalManufacturerIndexItem>
		{
				public static HierarchicalManufacturerIndexItem CreateItem(Guid id, string name, bool isUserDefined)
				{
						return new HierarchicalManufacturerIndexItem { ID = id, Name = name, IsUserDefined = isUserDefined };
				}

				/// <summary>
				/// The item takes the manufacturer's Guid, and IsUserDefined is true when the
				/// manufacturer's numeric ID is null.
				/// </summary>
				public static HierarchicalManufacturerIndexItem CreateItem(ModuleManufacturer manufacturer)
				{
						return CreateItem(manufacturer.ModuleManufacturerID, manufacturer.Name, manufacturer.IsUserDefined);
				}

				public HierarchicalModuleTypeIndex()
				{
				}
		}
}
