/*
 * Holds the delimiter, decimal marker and thousands separator that CsvAnalyzer fills in; any field
 * left unset stays '\0'.
 */
namespace RENMENO.EvbeZa.Data.Import
{
    class CsvOptions
    {
        internal char ThousandSeparator { get; set; }

        internal char DecimalMarker { get; set; }

        internal char Delimiter { get; set; }
        public CsvOptions()
        {
        }
    }
}
