/*
 * A list of module type index items, with factories that build an item from raw values or from a
 * ModuleType.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
		public class ModuleTypeIndex : List<ModuleTypeIndexItem>
		{
				public static ModuleTypeIndexItem CreateItem(Guid id, string name, bool isUserDefined)
				{
						return new ModuleTypeIndexItem { ID = id, Name = name, IsUserDefined = isUserDefined };
				}

				/// <summary>
				/// Copies the module type's Guid, name and user-defined flag into a new item.
				/// </summary>
				public static ModuleTypeIndexItem CreateItem(ModuleType moduleType)
				{
						return CreateItem(moduleType.ModuleTypeID, moduleType.Name, moduleType.IsUserDefined);
				}

				public ModuleTypeIndex()
				{
				}
		}
}
