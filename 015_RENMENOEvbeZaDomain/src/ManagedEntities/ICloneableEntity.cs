namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    /// <summary>
    /// A value that the property invokers store as its own copy.
    /// </summary>
    public interface ICloneableEntity
    {
        object Clone();
    }
}
