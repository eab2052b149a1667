/*
 * Kinds of change; the two Many actions make ExtendedPropertyChangedParameters expose Values, and
 * the others expose Value.
 */
namespace RENMENO.EvbeZa.Contracts.ExtendedChangeNotifying
{
    public enum PropertyChangedAction
    {
        ValueChanged,
        AddedToCollection,
        RemovedFromCollection,
        AddedManyToCollection,
        RemovedManyFromCollection
    }
}
