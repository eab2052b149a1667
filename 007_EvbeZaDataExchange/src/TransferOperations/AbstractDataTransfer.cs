/*
 * Base for copying entities of one kind from a source data store to a target. The constructor gets
 * the data access of type TDataAccess from the source, selects the items and records their count.
 * ExecuteOperation then takes each item through validation, PrepareTransfer, TransferNeeded and
 * TransferItem, which subclasses override. Child operations run afterwards through the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Validation;
using EvbeZa.Data;

namespace EvbeZa.DataExchange.TransferOperations {

	public abstract class AbstractDataTransfer<TDataAccess, TData> : AbstractDataOperation<DataTransferResult>
		where TDataAccess : IDataAccess
		where TData : IManagedEntity
	{
		IDataSource source;
		IDataSource target;
		IEnumerable<TData> items;

		public IValidator Validator { get; set; }

		public int ItemsTransfered { get; private set; }

		public AbstractDataTransfer(IDataSource source, Func<TDataAccess, IEnumerable<TData>> enumerable, IDataSource target) {

			this.source = source;
			this.target = target;

			// Count() enumerates the sequence here, and ExecuteOperation enumerates it again.
			items = enumerable(source.Get<TDataAccess>());
			ItemsToProcess = items.Count();
		}

		public override DataTransferResult ExecuteOperation() {

			foreach (var item in items) {

				// Without a validator every item passes. Items with errors are skipped but are
				// still counted as processed.
				if (Validator == null || !Validator.Validate(item).HasErrors) {

					PrepareTransfer(item, target);

					if (TransferNeeded(item, target)) {
						TransferItem(item, target);
						ItemsTransfered++;
					}
				}

				// Each increment raises PropertyChanged, so a parent operation's totals update
				// item by item.
				ItemsProcessed++;
			}

			return base.ExecuteOperation();
		}

		protected virtual void PrepareTransfer(TData item, IDataSource target) {}

		protected virtual bool TransferNeeded(TData item, IDataSource target) {
			return true;
		}

		protected abstract void TransferItem(TData item, IDataSource target);

		protected override DataTransferResult GetResult() {
			var transResult = new DataTransferResult {
				ItemsTransfered = ItemsTransfered
			};

			// The base result adds ItemsProcessed to the ItemsTransfered set here.
			transResult.Add(base.GetResult());

			return transResult;
		}

	}

}
