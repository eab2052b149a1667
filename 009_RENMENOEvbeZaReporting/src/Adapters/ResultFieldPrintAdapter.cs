/*
 * Holds one result field's headline, label, value and column number, all as strings that stay null
 * until set.
 */
namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class ResultFieldPrintAdapter
    {
        public string Headline { get; set; }
        public string ResultFieldLabel { get; set; }
        public string ResultFieldValue { get; set; }
        public string ColumnNumber { get; set; }

        
        public ResultFieldPrintAdapter()
        {
        }
    }
}
