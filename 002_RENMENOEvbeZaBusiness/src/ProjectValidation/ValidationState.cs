/*
 * Outcome categories for a checked entity; ProjectAdjuster handlers branch on them.
 */
namespace RENMENO.EvbeZa.Business.ProjectValidation
{
    public enum ValidationState
    {
        IncompleteData,
        ObsoleteEntity,
        OutdatedDatabase,
        OutdatedEntity,
        ValidEntity,
        Error
    }
}
