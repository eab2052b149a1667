namespace RENMENO.EvbeZa.PresentationAdapter.Types
{
	/// <summary>
	/// List of supported temperature modes.
	/// </summary>
	public enum TemperatureMode
	{
		/// <summary>
		/// Celsius Mode
		/// </summary>
		Celsius,

		/// <summary>
		/// Fahrenheit Mode
		/// </summary>
		Fahrenheit
	}
}
