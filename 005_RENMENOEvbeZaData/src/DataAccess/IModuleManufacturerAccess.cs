/*
 * Declares module manufacturer storage: lookup by Guid or by name, add and update that both return
 * a Guid, delete by Guid, a full listing and an Int32 count, plus a set-only delegate of type
 * Func<ModuleManufacturer>.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IModuleManufacturerAccess : IDataAccess
  {
    Func<ModuleManufacturer> FnGetNewModuleManufacturer { set; }

    ModuleManufacturer GetModuleManufacturer(Guid moduleManufacturerID);

    ModuleManufacturer GetManufacturerByName(string manufacturerName);

    Guid AddModuleManufacturer(ModuleManufacturer manufacturer);

    Guid UpdateModuleManufacturer(ModuleManufacturer manufacturer);

    void DeleteModuleManufacturer(Guid manufacturerId);

    IList<ModuleManufacturer> GetModuleManufacturers();

    Int32 GetModuleManufacturersCount();
  }
}
