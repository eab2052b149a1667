using System.ComponentModel;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    /// <summary>
    /// Represents an object identified by a unique id for every instance.
    /// </summary>
    public interface IManagedEntity : INotifyPropertyChanged
    {
        /// <summary>
        /// Unique id of the instance. Returns null if this instance doesn't belong to any repository.
        /// </summary>
        [XmlIgnore]
        long? ManagedId { get; }
    }
}
