/*
 * Index entry type keyed by Guid whose child items are ModuleTypeIndexItem objects.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
  public class HierarchicalManufacturerIndexItem : HierarchicalIndexItemBase<Guid, ModuleTypeIndexItem>
  {
    public HierarchicalManufacturerIndexItem()
    {
    }
  }
}
