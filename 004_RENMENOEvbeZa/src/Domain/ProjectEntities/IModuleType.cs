/*
 * Contract for a module type record with identifiers, manufacturer, dimensions, electrical
 * ratings, temperature values in absolute and rel forms, tolerances and grounding settings. The
 * record carries both a CellTechnology object and a CellTechnologyID, and both an int? ID and a
 * Guid ModuleTypeID; nothing here keeps these pairs in step.
 */
using System;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public interface IModuleType
    {
        int? CellsCount { get; set; }
        ICellTechnology CellTechnology { get; set; }
        int CellTechnologyID { get; set; }
        string Comment { get; set; }
        double EtaMod { get; set; }
        Grounding Grounding { get; set; }
        int? ID { get; set; }
        double IModMPP { get; set; }
        double IModSC { get; set; }
        /// <summary>
        /// These three booleans match IGroundable's members, but IModuleType does not extend it, so
        /// an implementation is an IGroundable only if it lists that interface itself.
        /// </summary>
        bool IsGeneratorGroundRequired { get; set; }
        bool IsNegativeGeneratorGroundRequired { get; set; }
        bool IsPositiveGeneratorGroundRequired { get; set; }
        bool IsRelevant { get; set; }
        string Manufacturer { get; set; }
        Guid ModuleManufacturerID { get; set; }
        Guid ModuleTypeID { get; set; }
        double? ModuleArea { get; set; }
        double ModuleLength { get; set; }
        double? ModuleWeight { get; set; }
        double ModuleWidth { get; set; }
        string Name { get; set; }
        double PModMPP { get; set; }
        /// <summary>
        /// Nullable members such as these can be null, so check HasValue before doing any
        /// arithmetic with them.
        /// </summary>
        double? TempModIMPP { get; set; }
        double? TempModIMPPrel { get; set; }
        double? TempModISC { get; set; }
        double? TempModISCrel { get; set; }
        double TempModU0 { get; set; }
        double TempModU0rel { get; set; }
        double? TempModUMPP { get; set; }
        double? TempModUMPPrel { get; set; }
        double? ToleranceModIMPP { get; set; }
        double? ToleranceModISC { get; set; }
        double? ToleranceModU0 { get; set; }
        double? ToleranceModUMPP { get; set; }
        double? TolerancePModMPP { get; set; }
        double UMod0 { get; set; }
        double UModMax { get; set; }
        double UModMPP { get; set; }
    }
}
