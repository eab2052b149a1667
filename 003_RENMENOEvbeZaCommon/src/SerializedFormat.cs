namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Specifies the format used during serialization
    /// </summary>
    public enum SerializedFormat
    {
        /// <summary>
        /// Use a compact binary representation
        /// </summary>
        Binary = 0,

        /// <summary>
        /// Use a document-like representation, e.g. XML
        /// </summary>
        Document = 1
    }
}
