namespace RENMENO.EvbeZa.Common.Messages
{
    /// <summary>
    /// Make the (sub)message in question bold
    /// </summary>
    public class BoldTextStyle : IMessageAttribute
    {
        /// <summary>
        /// Name of the Attribute (a string based id)
        /// </summary>
        public string Name
        {
            // HasAttribute matches attributes by this name, so it must stay unique among
            // attributes.
            get { return "BoldTextStyle"; }
        }
    }
}
