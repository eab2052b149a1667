/*
 * Copies locations from a source to a target. A location without an ID first gets a new Guid. A
 * location is skipped when the target already holds one as new or newer; the rest are added or
 * updated. The result reports the transferred count as LocationsTransfered as well.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using EvbeZa.Data;

namespace EvbeZa.DataExchange.TransferOperations {

	/// <summary>
	/// Copies locations; an existing target location is overwritten only by a newer one.
	/// </summary>
	public class LocationDataTransfer : AbstractDataTransfer<ILocationDataAccess, Location> {

		public LocationDataTransfer(IDataSource source, IDataSource target)
			: this(source, src => src.GetLocations(), target) {
		}

		public LocationDataTransfer(IDataSource source, Func<ILocationDataAccess, IEnumerable<Location>> enumerable, IDataSource target)
			: base(source, enumerable, target) {
		}

		protected override void PrepareTransfer(Location item, IDataSource target) {
			// A fresh Guid means the location finds no match in the target, so it is added as new.
			if (item.LocationID.IsEmpty())
				item.LocationID = Guid.NewGuid();
		}

		protected override bool TransferNeeded(Location item, IDataSource target) {
			var existingLocation = target.LocationData.GetLocation(item.LocationID);
			// Equal timestamps count as up to date, so the location is skipped.
			return existingLocation == null || existingLocation.LastUpdate < item.LastUpdate;
		}

		protected override void TransferItem(Location item, IDataSource target) {
			// The location is looked up in the target again here instead of reusing the lookup
			// from TransferNeeded.
			if (target.LocationData.GetLocation(item.LocationID) == null) {
				target.LocationData.AddLocation(item);
				return;
			}

			target.LocationData.UpdateLocation(item);
		}

		protected override DataTransferResult GetResult() {
			var transResult = new DataTransferResult {
				LocationsTransfered = ItemsTransfered
			};

			// Adding the base result also brings in its ItemsTransfered, so the same count appears
			// in both ItemsTransfered and LocationsTransfered.
			transResult.Add(base.GetResult());

			return transResult;
		}

	}

}
