using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
    ///<summary>
    /// A container for units of measure of type <see cref="LengthValue">LengthValue</see>.
    ///</summary>
    public class LengthValueContainer : MeasuredValueContainer<LengthValue>
    {
		#region ctor

		///<summary>
		/// Instantiates a container for values of the specified type.
		///</summary>
        public LengthValueContainer()
            : this( false )
        {
        }

		///<summary>
		/// Instantiates a container for readonly values of the specified type.
		///</summary>

        public LengthValueContainer( bool isReadonly )
            : base( UnitOfMeasureDimension.Length, isReadonly )
        {
            // Lengths are always shown with exactly two decimals, for example 3.456 shows as 3.46
            // and 2 shows as 2.00, with rounding as done by the standard numeric format.
            FormatString = "0.00";
        }

        #endregion
    }
}
