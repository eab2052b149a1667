/*
 * Exports user-defined data from a source store, by default an MSDataSource at
 * Tools.GetDatabasePath(), to the given target. It runs three transfers in order: manufacturers,
 * module types, then locations. Manufacturers come first so that module types can find them in the
 * target by name. Each transfer queries and counts its source items as soon as it is constructed.
 */
using System.Linq;
using RENMENO.EvbeZa.Common;
using EvbeZa.Data;
using EvbeZa.Data.MSAccess;

namespace EvbeZa.DataExchange {

    public class UserDataExport: AbstractDataOperation<TransferOperations.DataTransferResult> {

        public UserDataExport(IDataSource target) : this(target, new MSDataSource(Tools.GetDatabasePath())) {
		}

        public UserDataExport(IDataSource target, IDataSource source) {

			Operations.Add(new TransferOperations.ManufacturerDataTransfer(source,
                src => src.GetModuleManufacturers().Where(manufacturer => manufacturer.IsUserDefined),
                target
            ));

			Operations.Add(new TransferOperations.ModuleTypeDataTransfer(source,
                src => src.GetModuleTypes().Where(module => module.IsUserDefined),
                target
            ));

			Operations.Add(new TransferOperations.LocationDataTransfer(source,
                src => src.GetUserLocations(), // no need to add filter for isUserDafined as getUserLocations already does it
                target
            ));
		}
    }
}
