/*
 * Holds a head message, nested messages and attributes. AppendMessage changes the nested list and
 * returns the same instance, so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Common.Messages
{
    /// <summary>
    /// A message made of a head message and nested messages; appending adds to the nested ones.
    /// </summary>
    public class StructuredMessages : IStructuredMessages
    {
        public IStructuredMessages Head { get; private set; }

        public IList<IStructuredMessages> Messages { get; private set; }

        public IList<IMessageAttribute> Attributes { get; private set; }

        public StructuredMessages()
            : this(new SingleMessage(), new IStructuredMessages[0], new IMessageAttribute[0])
        {
        }

        public StructuredMessages(IStructuredMessages head, IEnumerable<IStructuredMessages> messages, IEnumerable<IMessageAttribute> attributes)
        {
            this.Head = head;
            // ToList builds new lists, so later changes to the passed sequences do not reach this
            // object.
            this.Messages = messages.ToList();
            this.Attributes = attributes.ToList();
        }

        public IStructuredMessages AppendMessage(IStructuredMessages toAppend)
        {
            this.Messages.Add(toAppend);
            return this;
        }

        public bool HasAttribute(IMessageAttribute att)
        {
            // Attributes match by Name alone, so two different attributes with equal names count
            // as present.
            return this.Attributes.Any(x => att.Name.Equals(x.Name));
        }

        public override string ToString()
        {
            // Empty texts are dropped before joining, e.g. head "" with messages "A" and "B" gives
            // "A B" with no leading space.
            return string.Join(" ", new[] { this.Head }.Concat(this.Messages).Select(x => x.ToString()).Where(x => x.Length > 0));
        }
    }
}
