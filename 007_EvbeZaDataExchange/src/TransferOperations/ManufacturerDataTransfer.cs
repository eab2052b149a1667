/*
 * Copies module manufacturers into the target, matching each one by ID or by name. PrepareTransfer
 * gives an item without an ID the target's IDs for a manufacturer of the same name, or a new Guid.
 * TransferItem updates a manufacturer found by ID, replaces one found by name, or otherwise adds
 * it.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using EvbeZa.Data;

namespace EvbeZa.DataExchange.TransferOperations
{
    public class ManufacturerDataTransfer: AbstractDataTransfer<IModuleManufacturerAccess, ModuleManufacturer> {

		public ManufacturerDataTransfer(IDataSource source, IDataSource target)
			: this(source, src => src.GetModuleManufacturers(), target) {
		}

		public ManufacturerDataTransfer(IDataSource source, Func<IModuleManufacturerAccess, IEnumerable<ModuleManufacturer>> enumerable, IDataSource target)
			: base(source, enumerable, target) {
		}

		protected override void PrepareTransfer(ModuleManufacturer item, IDataSource target) {

			// The item is changed in place. Copying both IDs from the name match lets the later
			// checks find it by ID.
			if (item.ModuleManufacturerID.IsEmpty()) {
				var manuByName = target.ManufacturerData.GetManufacturerByName(item.Name);
				if (manuByName != null) {
					item.ModuleManufacturerID = manuByName.ModuleManufacturerID;
					item.ID = manuByName.ID;
					return;
				}

				item.ModuleManufacturerID = Guid.NewGuid();
			}

		}

		protected override bool TransferNeeded(ModuleManufacturer item, IDataSource target) {
			// && binds tighter than ||, so this means (absent by ID and by name) or not
			// user-defined. A non-user-defined item is therefore always transferred, and a
			// user-defined one only when it is new.
			return target.ManufacturerData.GetModuleManufacturer(item.ModuleManufacturerID) == null
				&& target.ManufacturerData.GetManufacturerByName(item.Name) == null
				|| !item.IsUserDefined;
		}

		protected override void TransferItem(ModuleManufacturer item, IDataSource target) {

			var manuaById = target.ManufacturerData.GetModuleManufacturer(item.ModuleManufacturerID);
			if (manuaById != null) {
				target.ManufacturerData.UpdateModuleManufacturer(item);
				return;
			}

			UpdateManufacturerByName(item, target);
		}

		void UpdateManufacturerByName(ModuleManufacturer manufacturer, IDataSource target) {

			var targetManufacturer = target.ManufacturerData.GetManufacturerByName(manufacturer.Name);
			if (targetManufacturer != null) {
				ReplaceModuleManufacturer(targetManufacturer, manufacturer, target);
				return;
			}

			target.ManufacturerData.AddModuleManufacturer(manufacturer);
		}

		void ReplaceModuleManufacturer(ModuleManufacturer targetManufacturer, ModuleManufacturer newManufacturer, IDataSource target) {
			// The new record is added and modules are moved from the old ID to the new one before
			// the old record is deleted, so modules are repointed before their old manufacturer
			// goes away.
			var oldId = targetManufacturer.ModuleManufacturerID;
			var newId = newManufacturer.ModuleManufacturerID;

			target.ManufacturerData.AddModuleManufacturer(newManufacturer);
			target.ModuleData.ReassignManufacturer(oldId, newId);
			target.ManufacturerData.DeleteModuleManufacturer(oldId);
		}

		protected override DataTransferResult GetResult() {
			// The base result also carries the same count as ItemsTransfered.
			var transResult = new DataTransferResult {
				ManufacturersTransfered = ItemsTransfered
			};

			transResult.Add(base.GetResult());

			return transResult;
		}

	}

}
