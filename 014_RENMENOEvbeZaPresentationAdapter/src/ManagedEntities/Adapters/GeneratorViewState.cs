namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
	/// <summary>
	/// Ordered input stages of a generator: Gen1 no location, Gen2 no manufacturer, Gen3 no module, Gen4 ready.
	/// </summary>
	public enum GeneratorViewState
	{
		Gen1,
		Gen2,
		Gen3,
		Gen4
		
	}
}
