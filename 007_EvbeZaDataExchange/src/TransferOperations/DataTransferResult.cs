/*
 * Extends the processed count with per-kind transfer counters, so a parent result can sum the
 * counters of its child transfers.
 */
namespace EvbeZa.DataExchange.TransferOperations {

	public class DataTransferResult : DataOperationResult {

		public int ItemsTransfered { get; set; }

		public int ModulesTransfered { get; set; }

		public int ManufacturersTransfered { get; set; }

		public int LocationsTransfered { get; set; }

		public override void Add(DataOperationResult result) {
			base.Add(result);
			// A plain DataOperationResult adds only ItemsProcessed; the transfer counters stay
			// unchanged.
			var transfer = result as DataTransferResult;
			if (transfer == null)
				return;
			ItemsTransfered += transfer.ItemsTransfered;
			ModulesTransfered += transfer.ModulesTransfered;
			ManufacturersTransfered += transfer.ManufacturersTransfered;
			LocationsTransfered += transfer.LocationsTransfered;
		}
	}
}
