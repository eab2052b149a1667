using System;
using System.Linq;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.Utilities
{
    /// <summary>
    /// Defines an entry in the message result resource file.
    /// </summary>
    [Serializable]
    [XmlType("Message")]
    public class MessageResultEntry
    {
        /// <summary>
        /// Gets or sets the key of the message in the resource file.
        /// </summary>
        [XmlAttribute]
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the result for the key of the message.
        /// </summary>
        /// <value>The message result from the resource file.</value>
        [XmlText]
        public MessageResult Result { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageResultEntry"/> class.
        /// </summary>
        public MessageResultEntry() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageResultEntry"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="result">The result.</param>
        public MessageResultEntry(string key, MessageResult result)
        {
            // Used when building entries in code; the parameterless constructor is kept for
            // XmlSerializer.
            Key = key;
            Result = result;
        }
    }
}
