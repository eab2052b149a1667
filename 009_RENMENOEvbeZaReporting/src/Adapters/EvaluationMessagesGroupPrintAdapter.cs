/*
 * Holds one group of evaluation messages: a state icon as raw bytes, a name and its message items.
 * The constructor starts Messages as an empty list, so callers can add items without a null check.
 */
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Reporting.Adapters
{
    public class EvaluationMessagesGroupPrintAdapter
    {
        public byte[] StateIcon
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        
        public List<EvaluationMessagesItemPrintAdapter> Messages
        {
            get;
            set;
        }

        public EvaluationMessagesGroupPrintAdapter()
        {
            Messages = new List<EvaluationMessagesItemPrintAdapter>();
        }
    }
}
