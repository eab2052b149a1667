namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    using System;

    /// <summary>
    /// Stellt eine Attribute dar, die bewirkt, dass die bei der Datenübernahme durch das Mapping aus dem Model die Properties der run-time Entiies auch übernommen werden müssen, sonst wird eine Exception ausgeworfen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MustAutomapMappingAttribute : Attribute
    {
    }
}
