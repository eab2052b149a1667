/*
 * Exception types for the data exchange import: a base type with formatted messages, plus version
 * and missing-field cases.
 */
using System;

namespace EvbeZa.DataExchange
{
    public class DataExchangeException : Exception
    {
        public DataExchangeException(string msg, Exception inner) : base(msg, inner) { }

        public DataExchangeException(string msg) : this(msg, null) { }

        public DataExchangeException() : this(string.Empty) { }

        /// <summary>
        /// Builds the message with string.Format, so the values have to match the format items or a
        /// FormatException is thrown instead.
        /// </summary>
        public static DataExchangeException CreateFormatted(string formatString, params object[] values)
        {
            return new DataExchangeException(string.Format(formatString, values));
        }
    }

    public class VersionNotSupportedException : DataExchangeException
    {
        public VersionNotSupportedException(string required, string current) : base(string.Format("The versions do not match. Required: {0}; Given:{1}", required, current)) { }

        /// <summary>
        /// Form used by VerifyVersion; the source argument names the file in the message.
        /// </summary>
        public VersionNotSupportedException(string required, string current,string source) : base(string.Format("Version {0} of {1} does not match with the required version {2}", current,source,required)) { }
    }

    /// <summary>
    /// ExtractModules catches this type to skip one incomplete module, so it has to stay distinct
    /// from other DataExchangeException failures.
    /// </summary>
    public class RequiredFieldMissingException : DataExchangeException
    {
        public RequiredFieldMissingException(string fieldname, string source)
            : base(string.Format("The file {0} is missing the required field '{1}'.", source, fieldname)) { }
    }


}
