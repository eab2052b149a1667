namespace RENMENO.EvbeZa.Common.Messages
{
    /// <summary>
    /// An attribute that can be attached to a structured message.
    /// </summary>
    public interface IMessageAttribute
    {
        /// <summary>
        /// The name of the attribute.
        /// </summary>
        string Name { get; }
    }
}
