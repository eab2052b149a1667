namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
	/// <summary>
	/// View states a subproject adapter can be in; members stand as named.
	/// </summary>
	public enum SubprojectViewState
	{
		TP1,

		TP2,

		TP3
	}
}
