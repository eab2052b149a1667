/*
 * Lets entity management code set an entity's managed id, write-only.
 */
using System.ComponentModel;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public interface IInternalManagedEntity : INotifyPropertyChanged
    {
        long? ManagedId { set; }
    }
}
