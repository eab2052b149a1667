/*
 * Event data that carries one ExtendedPropertyChangedParameters describing a change; the
 * constructor sets it once, and outside code can only read it.
 */
using System;

namespace RENMENO.EvbeZa.Contracts.ExtendedChangeNotifying
{
    public class ExtendedPropertyChangedEventArgs : EventArgs
    {
        public ExtendedPropertyChangedParameters ChangeParameters { get; private set; }

        public ExtendedPropertyChangedEventArgs(ExtendedPropertyChangedParameters changeParameters)
        {
            ChangeParameters = changeParameters;
        }
    }
}
