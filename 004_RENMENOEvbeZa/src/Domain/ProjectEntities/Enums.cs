/*
 * Project enumerations with explicit int values, each defaulting to its zero member. Grounding
 * backs IModuleType.Grounding, and SDCalculationModell backs ICellTechnology.CalculationModell.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum Grounding : int
    {
        None = 0,
        Grounding = 1,
        PositiveGrounding = 2,
        NegativeGrounding = 3,
    }

    public enum PInvDCCalculationCode : int
    {
        Default = 0,
        TemperatureDependentCP = 1,
        TemperatureDependentHE11 = 2,
        ACPower_AdjustACPowerRatio = 3,
        ACPowerMustContainACPowerNom = 4,
    }

    public enum SDCalculationModell : int
    {
        Unknown = 0,
        Standard = 1,
        ThinFilmCell = 2,
    }
}
