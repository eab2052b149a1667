using Xunit;

// The program keeps its folders in static state (Tools.RootPath), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
