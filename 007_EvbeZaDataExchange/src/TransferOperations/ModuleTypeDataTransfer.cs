/*
 * Copies module types into the target. First the manufacturer ID is aligned with the target by
 * name when needed. A module type without an ID then takes the ID of an identical module of that
 * manufacturer in the target, or gets a new one. A type is written only if the target lacks it or
 * has an older LastUpdate. Newly added types are renamed against the manufacturer's existing
 * module names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using EvbeZa.Data;

namespace EvbeZa.DataExchange.TransferOperations {

	public class ModuleTypeDataTransfer : AbstractDataTransfer<IModuleTypeAccess, ModuleType> {

		public ModuleTypeDataTransfer(IDataSource source, IDataSource target)
			: this(source,	x => x.GetModuleTypes(), target) {
		}

		public ModuleTypeDataTransfer(IDataSource source, Func<IModuleTypeAccess, IEnumerable<ModuleType>> enumerable, IDataSource target)
			: base(source, enumerable, target) {
		}


		protected override void PrepareTransfer(ModuleType item, IDataSource target) {

			// This must run first, because the search below lists modules by
			// item.ModuleManufacturerID.
			AdjustManufacturerId(item, target);

			if (item.ModuleTypeID.IsEmpty()) {
				var identicalItems = target.ModuleData.GetModuleTypes(item.ModuleManufacturerID);

				if (identicalItems.Any(x => AreIdentical(item, x))) {
					// Two target modules may match, for example "X" and "X (2)" with equal data;
					// the first one is used.
					var identicalItem = identicalItems.First(x => AreIdentical(item, x));
					item.ModuleTypeID = identicalItem.ModuleTypeID;
					return;
				}

				// A new ID finds no existing module, so TransferNeeded returns true and
				// TransferItem adds the item.
				item.ModuleTypeID = Guid.NewGuid();
			}

		}

		private void AdjustManufacturerId(ModuleType item, IDataSource target) {
			var manufacturerById = target.ManufacturerData.GetModuleManufacturer(item.ModuleManufacturerID);
			// The name lookup runs when the ID is empty or unknown in the target. If the name is
			// also unknown, the ID is left unchanged.
			if (item.ModuleManufacturerID.IsEmpty() || manufacturerById == null) {
				var manufacturerByName = target.ManufacturerData.GetManufacturerByName(item.Manufacturer);
				if (manufacturerByName != null)
					item.ModuleManufacturerID = manufacturerByName.ModuleManufacturerID;
			}
		}

		protected override bool TransferNeeded(ModuleType item, IDataSource target) {
			var existingModule = target.ModuleData.GetModuleType(item.ModuleTypeID);
			// Only strictly newer data overwrites, so equal timestamps are skipped.
			return existingModule == null || existingModule.LastUpdate < item.LastUpdate;
		}

		protected override void TransferItem(ModuleType item, IDataSource target) {
			var existingModule = target.ModuleData.GetModuleType(item.ModuleTypeID);

			if (existingModule == null) {
				// Renaming happens only on add, using names from the same manufacturer, so
				// updating a module keeps its name.
				AdjustModuleName(item, target);
				target.ModuleData.AddModuleType(item);
				return;
			}

			target.ModuleData.UpdateModuleType(item);
		}

		private void AdjustModuleName(ModuleType item, IDataSource target) {
			var names = target.ModuleData
				.GetModuleTypes(item.ModuleManufacturerID)
				.Select(module => module.Name)
				.ToList();

			item.Name = StringTools.NumberSequentially(item.Name, names);
		}

		protected override DataTransferResult GetResult() {
			var transResult = new DataTransferResult {
				ModulesTransfered = ItemsTransfered
			};

			transResult.Add(base.GetResult());

			return transResult;
		}

		/// <summary>
		/// Matching two modules is somewhat inaccurate in the original SD as
		/// the manufacturer is directly stored as a string. Here the
		/// manufacturer is already matched and we can't match modules by
		/// manufacturer name.
		/// </summary>
		private static bool AreIdentical(ModuleType item1, ModuleType item2) {

			// Escaping makes characters such as dots or parentheses in the name literal.
			var escaped = Regex.Escape(item1.Name);

			// With item1 named "X", this matches "X" and "X (2)" but not "X (a)" or "XY". Only
			// item2 may carry the suffix, so "X (2)" as item1 does not match "X".
			var numberedFamilyName = new Regex(string.Format(@"\A{0}( \([0-9]+\))?\Z", escaped));

			return numberedFamilyName.IsMatch(item2.Name)
			&& item1.CellTechnologyID == item2.CellTechnologyID
			&& item1.PModMPP == item2.PModMPP
			&& item1.UModMPP == item2.UModMPP
			&& item1.UMod0 == item2.UMod0
			&& item1.IModSC == item2.IModSC
			&& item1.UModMax == item2.UModMax
			&& item1.ModuleLength == item2.ModuleLength
			&& item1.ModuleWidth == item2.ModuleWidth
			&& item1.TempModU0 == item2.TempModU0;
		}

	}

}
