/*
 * Carries one printable evaluation entry: icon image bytes, title and message text.
 */
namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class EvaluationMessagesItemPrintAdapter
    {
        public byte[] StateIcon { get; set; }
        public string Title { get; set; }
        public string Messages { get; set; }
    }
}
