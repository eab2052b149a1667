using System.Linq;
using EvbeZa.Data;

namespace EvbeZa.DataExchange {

    /// <summary>
    /// Import of user-defined data from a user-data file, a former database or the XML importers
    /// into the target. Accesses the source lacks are skipped; manufacturers go first.
    /// </summary>
    public class UserDataImport: AbstractDataOperation<TransferOperations.DataTransferResult> {

        public UserDataImport(IDataSource source, IDataSource target) {

			if (source.ManufacturerData != null)
				Operations.Add(new TransferOperations.ManufacturerDataTransfer(source,
					src => src.GetModuleManufacturers().Where(manufacturer => manufacturer.IsUserDefined),
					target
				));

			if (source.ModuleData != null)
				Operations.Add(new TransferOperations.ModuleTypeDataTransfer(source,
					src => src.GetModuleTypes().Where(module => module.IsUserDefined),
					target
				));

			if (source.LocationData != null)
				Operations.Add(new TransferOperations.LocationDataTransfer(source,
					src => src.GetUserLocations(),
					target
				));
		}
    }
}
