namespace RENMENO.EvbeZa.PresentationAdapter.Types
{
	/// <summary>
	/// Defines a updates interval
	/// </summary>
	public enum UpdateInterval
	{
		/// <summary>
		/// Updates every week
		/// </summary>
		OneWeek,

		/// <summary>
		/// Updates every month
		/// </summary>
		OneMonth,
		
		/// <summary>
		/// Updates every second month
		/// </summary>
		TwoMonths
	}
}
