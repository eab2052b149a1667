/*
 * Extension methods that turn a sequence of index items into the matching index list type, so a
 * query result becomes an index with one ToIndex call. Each overload fills a new index in
 * enumeration order.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
		public static class Conversions
		{
				public static ModuleTypeIndex ToIndex(this IEnumerable<ModuleTypeIndexItem> enumerable)
				{
						var index = new ModuleTypeIndex();
						index.AddRange(enumerable);
						return index;
				}

				/// <summary>
				/// Hierarchical manufacturer items yield a HierarchicalModuleTypeIndex, not a
				/// ManufacturerIndex.
				/// </summary>
				public static HierarchicalModuleTypeIndex ToIndex(this IEnumerable<HierarchicalManufacturerIndexItem> enumerable)
				{
						var index = new HierarchicalModuleTypeIndex();
						index.AddRange(enumerable);
						return index;
				}

				public static ManufacturerIndex ToIndex(this IEnumerable<ManufacturerIndexItem> enumerable)
				{
						var index = new ManufacturerIndex();
						index.AddRange(enumerable);
						return index;
				}
		}
}
