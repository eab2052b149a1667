namespace RENMENO.EvbeZa.Common.Messages
{
    using System.Collections.Generic;

    /// <summary>
    /// A message that can contain nested messages and carry attributes.
    /// </summary>
    public interface IStructuredMessages
    {
        /// <summary>
        /// The nested messages.
        /// </summary>
        IList<IStructuredMessages> Messages { get; }

        /// <summary>
        /// The attributes of this message.
        /// </summary>
        IList<IMessageAttribute> Attributes { get; }

        /// <summary>
        /// Appends a message.
        /// </summary>
        /// <param name="toAppend">The message to append.</param>
        /// <returns></returns>
        IStructuredMessages AppendMessage(IStructuredMessages toAppend);

        /// <summary>
        /// Determines whether the message has the specified attribute.
        /// </summary>
        /// <param name="att">The attribute.</param>
        /// <returns></returns>
        bool HasAttribute(IMessageAttribute att);
    }
}
