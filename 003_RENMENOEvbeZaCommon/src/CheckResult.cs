using System;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Represents a general result type of a check.
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// Private, so results are made only through the factories below, and those never store
        /// null values.
        /// </summary>
        private CheckResult(CheckResultType type, String messageTemplate, Object[] values)
        {
            this.ResultType = type;
            this.MessageTemplate = messageTemplate;
            this.Values = values;
        }

        /// <summary>
        /// Returns the result type, ok, info, warning or danger
        /// </summary>
        public CheckResultType ResultType { get; private set; }

        /// <summary>
        /// Returns the message template
        /// </summary>
        public String MessageTemplate { get; private set; }

        /// <summary>
        /// Returns the values of the message template (to resolve placeholders)
        /// </summary>
        public Object[] Values { get; private set; }

        /// <summary>
        /// Creates a new positive result
        /// </summary>
        /// <param name="messageTemplate">message template</param>
        /// <param name="values">some values</param>
        /// <returns>a Ok result</returns>
        public static CheckResult Ok(String messageTemplate, Object[] values)
        {
            // A null array is replaced by an empty one so later formatting always gets an array.
            return new CheckResult(CheckResultType.Ok, messageTemplate, values != null ? values : new Object[0]);
        }

        /// <summary>
        /// Creates a new certain informational result
        /// </summary>
        /// <param name="messageTemplate">message template</param>
        /// <param name="values">some values</param>
        /// <returns>an info result</returns>
        public static CheckResult Info(String messageTemplate, Object[] values)
        {
            // Same null handling as Ok.
            return new CheckResult(CheckResultType.Info, messageTemplate, values != null ? values : new Object[0]);
        }

        /// <summary>
        /// Creates a new uncertain problematic/ambiguous result
        /// </summary>
        /// <param name="messageTemplate">message template</param>
        /// <param name="values">some values</param>
        /// <returns>a warning result</returns>
        public static CheckResult Warning(String messageTemplate, Object[] values)
        {
            // Same null handling as Ok.
            return new CheckResult(CheckResultType.Warning, messageTemplate, values != null ? values : new Object[0]);
        }

        /// <summary>
        /// Creates a certain error result.
        /// </summary>
        /// <param name="messageTemplate">message template</param>
        /// <param name="values">some values</param>
        /// <returns>error result</returns>
        public static CheckResult Danger(String messageTemplate, Object[] values)
        {
            // Same null handling as Ok.
            return new CheckResult(CheckResultType.Danger, messageTemplate, values != null ? values : new Object[0]);
        }
    }
}
