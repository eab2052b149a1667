using System;

namespace RENMENO.EvbeZa.Common.UnitsOfMeasure
{
    /// <summary>
    /// Signals any problems occured during transformations among units. Typically
    /// one might try to tranform inconsistent units.
    /// </summary>
    public class UnitOfMeasureException : Exception
    {
        /// <summary>
        /// Expose constructor for custom messages.
        /// </summary>
        /// <param name="message"></param>
        public UnitOfMeasureException(string message)
            : base(message)
        {
        }
    }
}
