#region Using Directives

using RENMENO.EvbeZa.Common.UnitsOfMeasure;

#endregion

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    /// <summary>
    /// Implementiert den Container für ganze Zahlen.
    /// </summary>
    public class NumberValueContainer : MeasuredValueContainer<NumberValue>
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public NumberValueContainer()
            : this(false)
        {
        }

        /// <summary>
        /// Creates a new instance of the class <see cref="NumberValueContainer"/>.
        /// </summary>
        /// <param name="isReadonly">Determines the access mode. If the value is <c>true</c> the container not provides a setter method else a <c>default settter method</c> will be added.</param>
        public NumberValueContainer(bool isReadonly)
            : base(UnitOfMeasureDimension.Number, isReadonly)
        {
            // Format "0" shows no decimal places, matching the integer unit set on the next line.
            FormatString = "0";
            UnitOfMeasure = Common.UnitsOfMeasure.UnitOfMeasure.Integer;
        } 

        #endregion
    }
}
