namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    using System;

    /// <summary>
    /// Kennzeichnet Eigenschaft einer Quellklasse als nicht-schreibbar bei der Überführung (mapping) vom Modell in den Entitiy. Damit kann eine Zuweisung eines Wertes wärhen des Mapping verhindert werden.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyMappingAttribute : Attribute
    {
    }
}
