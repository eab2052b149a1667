/*
 * Bit flags for update kinds that combine with |; NoUpdate is the empty set.
 */
namespace RENMENO.EvbeZa.Update
{
    using System;

    [Flags]
    public enum UpdateType
    {
        NoUpdate = 0,
        SoftwareUpdate = 1,
        DatabaseUpdate = 2,
        DocumentUpdate = 4,
        ConsumptionData = 8,
        WeatherData = 16,
        UpdateMessage = 32,
        /// <summary>
        /// Sum of all six bits: 1+2+4+8+16+32 = 63.
        /// </summary>
        FullUpdate = SoftwareUpdate | DatabaseUpdate | DocumentUpdate | ConsumptionData | WeatherData | UpdateMessage
    }
}
