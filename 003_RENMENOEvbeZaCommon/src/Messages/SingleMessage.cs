using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Common.Messages
{
    /// <summary>
    /// The basic IStructed Messages construct that IStructuredMessages are build upon.
    /// Holds a collection of IMessageAttributes that represents some possibly read only
    /// information we want to pass to UIs. 
    /// </summary>
    public class SingleMessage: IStructuredMessages
    {
        /// <summary>
        /// Shared empty arrays avoid an allocation per message; they are never written to by this
        /// class.
        /// </summary>
        private static IStructuredMessages[] empty = new IStructuredMessages[0];
        private static object[] emptyArray = new object[0];
        private static IMessageAttribute[] emptyAttributes = new IMessageAttribute[0];

        /// <summary>
        /// The message itself, might contain placehodlers for the Values array
        /// </summary>
        public String MessageText { get; set; }
        
        /// <summary>
        /// The values used as subsitutions in the message string.
        /// </summary>
        public Object[] Values { get; private set; }

        /// <summary>
        /// No children in the SingleMessage
        /// </summary>
        public IList<IStructuredMessages> Messages
        {
            // Always the shared empty array, so callers must not add to it; an array-backed IList
            // throws on Add.
            get { return empty; }
        }
        
        /// <summary>
        /// Represents a list of IMessageAttributes
        /// </summary>
        public IList<IMessageAttribute> Attributes { get; private set; }

        /// <summary>
        /// Construct a new SingleMessage
        /// </summary>
        /// <param name="message"></param>
        /// <param name="values"></param>
        /// <param name="attributes"></param>
        public SingleMessage(String message, Object[] values, IEnumerable<IMessageAttribute> attributes)
        {
            // MessageText has a public setter, so a message is not fully immutable even though
            // Values and Attributes are.
            this.MessageText = message;
            this.Values = values;
            // The attributes are copied into a read-only list, so later changes to the caller's
            // sequence do not show here; a null sequence throws.
            this.Attributes = attributes.ToList().AsReadOnly();
        }

        /// <summary>
        /// Convenience constructor for a complete SingleMessage w/o values.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="attributes"></param>
        public SingleMessage(String message, IEnumerable<IMessageAttribute> attributes)
            : this(message, emptyArray, attributes)
        {
        }

        /// <summary>
        /// A convenience constructor to create a message with subsitution values, w/o attributes.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="values"></param>
        public SingleMessage(String message, params Object[] values)
            : this(message, values, emptyAttributes)
        {
        }

        /// <summary>
        /// Convenience Constructor for a message w/o values and attributes.
        /// </summary>
        /// <param name="message"></param>
        public SingleMessage(String message)
            : this(message, emptyArray, emptyAttributes)
        {
        }

        /// <summary>
        /// Convenience Constructor for an empty message
        /// </summary>
        public SingleMessage()
            : this(String.Empty, emptyArray, emptyAttributes)
        {
        }

        /// <summary>
        /// Append toAppend to this message. The left element (=this) will be the preview for the new message.
        /// </summary>
        /// <param name="toAppend"></param>
        /// <returns></returns>
        public IStructuredMessages AppendMessage(IStructuredMessages toAppend)
        {
            // The result wraps an empty message as its head with this and toAppend as children,
            // and it carries this message's attributes, not those of toAppend.
            return new StructuredMessages(
                new SingleMessage(),
                new IStructuredMessages[] { this, toAppend },
                this.Attributes);
        }

        /// <summary>
        /// Create a new message with the given Attributes only.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public static SingleMessage WithAttributes(String message, params IMessageAttribute[] attributes)
        {
            // The params array becomes the attribute list; passing no attributes gives an empty
            // list.
            return new SingleMessage(message, attributes.AsEnumerable());
        }

        /// <summary>
        /// Determine if this message has the given attributes. Is based the the Name property.
        /// </summary>
        /// <param name="att"></param>
        /// <returns></returns>
        public bool HasAttribute(IMessageAttribute att)
        {
            // Matching is by Name only, so any attribute instance with the same name counts.
            return this.Attributes.Any(x => att.Name.Equals(x.Name));
        }

        /// <summary>
        /// Just the message with its Values substituted.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws FormatException if the text holds placeholders beyond the number of values,
            // or braces that are not escaped.
            return string.Format(this.MessageText, this.Values);
        }
    }
}
