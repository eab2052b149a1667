namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
		/// <summary>
		/// Base class for details about simple objects.
		/// This is used instead of other - sometimes
		/// complex - objects to allow faster and easier
		/// binding for GUI controls (e. g. Comboboxes).
		/// </summary>
		/// <typeparam name="TKey">The type of the key used to uniquely indentify the instance.</typeparam>
		public abstract class IndexItemBase<TKey>
		{
				/// <summary>
				/// Gets or sets the ID that can be used to unambiguously identify
				/// the index item. For user-defined items, where there is no
				/// unambiguous ID (because the text can be changed), this is empty!
				/// </summary>
				public TKey ID { get; set; }

				/// <summary>
				/// Gets or sets the item's name or identifier as it should be displayed to the user.
				/// </summary>
				public string Name { get; set; }

				/// <summary>
				/// Indicates if the index item is based on a user-defined item.
				/// </summary>
				public bool IsUserDefined { get; set; }
		}
}
