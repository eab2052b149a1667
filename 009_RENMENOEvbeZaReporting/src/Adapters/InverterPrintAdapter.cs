namespace RENMENO.EvbeZa.Reporting.Adapters
{
    /// <summary>
    /// Inverter type entry. InverterTypeImage holds image bytes, and the other members hold
    /// preformatted text.
    /// </summary>
    public class InverterPrintAdapter
    {
        /// <summary>
        /// InverterTypeHeadline property
        /// </summary>
        public string InverterTypeHeadline
        {
            get;
            set;
        }

        /// <summary>
        /// InverterTypeName property
        /// </summary>
        public string InverterTypeName
        {
            get; set;
        }

        /// <summary>
        /// InverterTypeImage property
        /// </summary>
        public byte[] InverterTypeImage
        {
            get;
            set;
        }
    }
}
