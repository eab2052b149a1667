/*
 * Contract for objects that raise ExtendedPropertyChanged with the parameters describing each
 * change.
 */
using System;

namespace RENMENO.EvbeZa.Contracts.ExtendedChangeNotifying
{
    public interface IExtendedPropertyChangedNotifying
    {
        event EventHandler<ExtendedPropertyChangedEventArgs> ExtendedPropertyChanged;
    }
}
