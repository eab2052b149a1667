using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.Validation
{
	/// <summary>
	/// Collection for validation messages
	/// </summary>
	public class ValidationMessages : IList<ValidationMessage>
	{
		/// <summary>
		/// Collection of single validation messages
		/// </summary>
		private List<ValidationMessage> messages;
		
		/// <summary>
		/// Read-only property of the validation object
		/// </summary>
		private bool isReadOnly = false;
		
		/// <summary>
		/// Read-only <c>ValidationMessages</c> collection
		/// </summary>
		public static readonly ValidationMessages Empty = new ValidationMessages(true);
		
		/// <summary>
		/// Create an instance of <c>ValidationMessages</c>
		/// </summary>
		public ValidationMessages() : this(false)
		{
			
		}
		
		/// <summary>
		/// Create a new instance of <c>ValidationMessages</c>
		/// </summary>
		/// <param name="isReadOnly">Flag that specifies whether the instance is read-only</param>
		private ValidationMessages(bool isReadOnly)
		{
			// Only the static Empty instance passes true here. Instances built by the public
			// constructor start writable until MakeReadOnly is called.
			this.isReadOnly = isReadOnly;
			this.messages = new List<ValidationMessage>();
		}

		/// <summary>
		/// True if at least one message is an error
		/// </summary>
		public bool HasErrors
		{
			get 
			{
				// Both this check and the warning check scan the whole list on every call, so each
				// costs time in proportion to the message count.
				return this.messages.Any(x => x.MessageType == ValidationMessageType.ERROR);
			}
		}

		/// <summary>
		/// True if at least one message is a warning
		/// </summary>
		public bool HasWarnings
		{
			get 
			{
				return this.messages.Any(x => x.MessageType == ValidationMessageType.WARNING);
			}
		}

		/// <summary>
		/// True if collection contains at least one  message
		/// </summary>
		public bool HasMessages 
		{
			get
			{
				return this.messages.Count > 0;
			}
		}	
		
		/// <summary>
		/// Method to make the <c>ValidationMessages</c> read-only
		/// </summary>
		public void MakeReadOnly()
		{
			// The switch to read-only only goes one way, because no member sets the flag back to
			// false. After it, Add throws, while reading and enumerating still work.
			this.isReadOnly = true;			
		}
		
		#region Interface IList<ValidationMessage>
		
		/// <summary>
		/// Index of the specified item; not supported
		/// </summary>
		/// <param name="item">Item for which the index has to be searched</param>
		/// <returns>Index of the specified item</returns>
		public int IndexOf(ValidationMessage item)
		{
			// The list is append-only apart from Add. Every index-based or removing mutation
			// throws, so message order is the order in which messages were added.
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Method to insert a <c>ValidationMessage</c> at a certain position; not supported
		/// </summary>
		/// <param name="index">Index where the <c>ValidationMessage</c> should be inserted</param>
		/// <param name="item"><c>ValidationMessage</c> to insert</param>
		public void Insert(int index, ValidationMessage item)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Method to remove the item at the specified index; not supported
		/// </summary>
		/// <param name="index">Position at which a <c>ValidationMessage</c> should be removed</param>
		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Gets a <c>ValidationMessage</c> at a certain position; setting is not supported
		/// </summary>
		public ValidationMessage this[int index] {
			get
			{
				// An index outside the range zero to Count minus one throws from the underlying
				// list.
				return this.messages[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion
		
		#region Interface ICollection<ValidationMessage>
		
		/// <summary>
		/// Add a new <c>ValidationMessage</c> to the message collection
		/// </summary>
		/// <param name="item"><c>ValidationMessage</c> which has to be added</param>
		public void Add(ValidationMessage item)
		{
			if (this.isReadOnly) 
			{
				// This also guards the shared Empty instance, so nothing can add a message to it
				// through any reference.
				throw new System.InvalidOperationException("READ_ONLY!");
			}
			
			// Null items and duplicates are accepted without checks.
			this.messages.Add(item);
		}

		/// <summary>
		/// Method to clear the <c>ValidationMessages</c>; not supported
		/// </summary>
		public void Clear()
		{
			// Clearing is refused as well, so a collection can never shrink once it holds
			// messages.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Method to check if a certain <c>ValidationMessage</c> is contained in the collection
		/// </summary>
		/// <param name="item"><c>ValidationMessage</c> with which it has to be checked</param>
		/// <returns>True if the item is contained inside the collection</returns>
		public bool Contains(ValidationMessage item)
		{
			return messages.Contains(item);
		}

		/// <summary>
		/// Method to copy the <c>ValidationMessage</c> collection to an <c>Array</c>; not supported
		/// </summary>
		/// <param name="array">Target array</param>
		/// <param name="arrayIndex">Index where the copy operation should start</param>
		public void CopyTo(ValidationMessage[] array, int arrayIndex)
		{
			// Callers that rely on CopyTo, such as list constructors that copy a collection, will
			// fail. To copy the messages, enumerate them instead.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Number of <c>ValidationMessages</c> which are stored inside this collection
		/// </summary>
		public int Count {
			get
			{
				return this.messages.Count;
			}
		}

		/// <summary>
		/// True if the collection is read-only
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return this.isReadOnly;
			}
		}

		/// <summary>
		/// Method to remove a certain <c>ValidationMessage</c> from the collection; not supported
		/// </summary>
		/// <param name="item"><c>ValidationMessage</c> which has to be removed</param>
		/// <returns>True if the removal was successful</returns>
		public bool Remove(ValidationMessage item)
		{
			throw new NotSupportedException();
		}

		#endregion
		
		#region Interface IEnumerable<Message>
		
		/// <summary>
		/// Method to return an <c>IEnumerator</c> to iterate over all <c>ValidationMessages</c>
		/// </summary>
		/// <returns>A valid <c>IEnumerator</c> to iterate over all <c>ValidationMessages</c></returns>
		public IEnumerator<ValidationMessage> GetEnumerator()
		{
			// Adding a message while this enumerator is in use invalidates it, following the usual
			// List behaviour.
			return this.messages.GetEnumerator();
		}
		
		#endregion
		
		#region Interface IEnumerable
		
		/// <summary>
		/// Method to return an <c>IEnumerator</c> to iterate over all <c>ValidationMessage</c> elements
		/// </summary>
		/// <returns> A valid <c>IEnumerator</c> to iterate over all <c>ValidationMessage</c> elements</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		
		#endregion
	}
}
