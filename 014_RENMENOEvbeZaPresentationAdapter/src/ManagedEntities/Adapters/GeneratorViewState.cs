namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
	/// <summary>
	/// View states a generator adapter can be in; the names carry no further meaning here.
	/// </summary>
	public enum GeneratorViewState
	{
		Gen1,
		Gen2,
		Gen3,
		Gen4
		
	}
}
