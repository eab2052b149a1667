/*
 * Three-valued check outcome: passed, indifferent or failed.
 */
namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum Check
    {
        CHECK_OK,
        CHECK_INDIFFERENT,
        CHECK_NOK
    }
}
