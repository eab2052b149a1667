/*
 * The source of a USysMax value; Unknown is the default zero value.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities {
    public enum USysMaxSource {
        Unknown,
        Inverter,
        PvModule
    }
}
