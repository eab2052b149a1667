/*
 * Describes one evaluation result. Type and Key are set once in the constructor, while Display,
 * Context and the Values arguments can be changed later. The constructor does not set Values, so
 * it stays null until assigned.
 */
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using System;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation
{
    [System.Diagnostics.DebuggerDisplay("{Type}: {LocalizationKey}")]
    public class EvaluationMessage
    {
        public MessageType Type { get; private set; }
        public DisplayType Display { get; set; }
        public MessageContext Context { get; set; }

        public string Key { get; private set; }
        public object[] Values { get; set; }

        public EvaluationMessage(MessageType type, DisplayType display, MessageContext context, string key)
        {
            Type = type;
            Display = display;
            Context = context;
            Key = key;
        }
    }
}
