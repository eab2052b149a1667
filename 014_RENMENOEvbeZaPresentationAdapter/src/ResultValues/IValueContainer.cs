namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
	using System.ComponentModel;

	/// <summary>
	/// Holds a string value and its corresponding unit string.<br/>
	///  Implements a notification mechanism to notify client about changed.
	/// </summary>
	public interface IValueContainer : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the value string.
		/// </summary>
		/// <value>The value string.</value>
		string ValueString { get; }

		/// <summary>
		/// Gets the unit string (without the first space).
		/// </summary>
		/// <value>The unit string.</value>
		string UnitString { get; }

		/// <summary>
		/// Gets the full string that describes the value.
		/// <remarks>
		/// The value string will be followed by one space and the unit string.
		/// </remarks>
		/// </summary>
		string FullString { get; }
	}
}
