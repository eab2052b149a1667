/*
 * Whether a plant design is driven by power or by module count.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum SDPlantDesign
    {
        Power, ModuleCount
    }
}
