namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
	/// <summary>
	/// Ordered stages of a subproject: TP1 no configured generator, TP2 configured generators, TP3 subinstallations.
	/// </summary>
	public enum SubprojectViewState
	{
		TP1,

		TP2,

		TP3
	}
}
