/*
 * Runs a list of child operations in order and keeps their progress counters summed. Adding a
 * child to Operations subscribes to its PropertyChanged, and removing one unsubscribes. Every list
 * change or child counter change recomputes ItemsToProcess and ItemsProcessed, and these raise
 * their own PropertyChanged, so operations nested inside other operations report progress upward.
 * ExecuteOperation builds the result first, then adds each child's result in list order, then
 * calls PostOperationCallback.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using RENMENO.EvbeZa.Common;

namespace EvbeZa.DataExchange {
    public abstract class AbstractDataOperation<TResult> : AbstractChangeNotifying, IDataOperation where TResult : DataOperationResult, new() {

		public NotifyingArrayList<IDataOperation> Operations { get; private set; }

		public AbstractDataOperation() {
			Operations = new NotifyingArrayList<IDataOperation>();
			Operations.CollectionChanged += OnOperationsCollectionChanged;
		}

		private int itemsToProcess;

		public int ItemsToProcess {
			get { return itemsToProcess; }
			protected set {
				itemsToProcess = value;
				OnPropertyChanged(() => ItemsToProcess);
			}
		}

		private int itemsProcessed;

		public int ItemsProcessed {
			get { return itemsProcessed; }
			protected set {
				itemsProcessed = value;
				OnPropertyChanged(() => ItemsProcessed);
			}
		}

		/// <summary>
		/// Every added or removed item must implement INotifyPropertyChanged, because the foreach
		/// casts each one and throws on any that does not.
		/// </summary>
		private void OnOperationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {

			if (e.NewItems != null && e.NewItems.Count > 0)
				foreach (INotifyPropertyChanged newItem in e.NewItems)
					newItem.PropertyChanged += OnOperationPropertyChanged;

			if (e.OldItems != null && e.OldItems.Count > 0)
				foreach (INotifyPropertyChanged oldItem in e.OldItems)
					oldItem.PropertyChanged -= OnOperationPropertyChanged;

			// Both sums are recomputed, because an added or removed child changes both totals at
			// once.
			CalculateItemsToProcess();
			CalculateProcessedItems();
		}

		private void OnOperationPropertyChanged(object sender, PropertyChangedEventArgs e) {

			// Property names are compared as literal strings, so renaming either property silently
			// stops progress propagation.
			if (e.PropertyName == "ItemsToProcess") {
				CalculateItemsToProcess();
				return;
			}

			if (e.PropertyName == "ItemsProcessed")
				CalculateProcessedItems();

		}

		private void CalculateItemsToProcess() {
			var itemsToProcess = 0;
			// Children reporting 3 and 4 give 7, and an empty list gives 0; the setter then raises
			// PropertyChanged for this operation's own parent.
			Operations.Iter(x => itemsToProcess += x.ItemsToProcess);
			ItemsToProcess = itemsToProcess;
		}

		private void CalculateProcessedItems() {
			var itemsProcessed = 0;
			Operations.Iter(x => itemsProcessed += x.ItemsProcessed);
			ItemsProcessed = itemsProcessed;
		}


		public Action PostOperationCallback { private get; set; }

		public virtual TResult ExecuteOperation() {

			// The result is created before any child runs, so the ItemsProcessed it copies is the
			// value at this moment.
			var result = GetResult();

			foreach (var operation in Operations)
				result.Add(operation.ExecuteOperation());

			// The callback runs only after every child has completed without throwing, and is
			// skipped when unset.
			if (PostOperationCallback != null)
				PostOperationCallback();

			return result;

		}

		DataOperationResult IDataOperation.ExecuteOperation() {
			return ExecuteOperation();
		}

		protected virtual TResult GetResult() {
			var transResult = new TResult();

			transResult.ItemsProcessed = ItemsProcessed;

			return transResult;
		}

    }

}
