/*
 * Index item for module types, keyed by a Guid.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
		public class ModuleTypeIndexItem : IndexItemBase<Guid>
		{
				public ModuleTypeIndexItem()
				{
				}
		}
}
