namespace EvbeZa.DataExchange {

	/// <summary>
	/// Counters of a finished operation; Add sums the counters of a child's result into this one.
	/// </summary>
	public class DataOperationResult {

		public int ItemsProcessed { get; set; }

		public virtual void Add(DataOperationResult result) {
			ItemsProcessed += result.ItemsProcessed;
		}
	}
}
