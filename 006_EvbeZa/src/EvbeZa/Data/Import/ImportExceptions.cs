/*
 * Exception hierarchy for file imports. ImportException is the common base, so callers can catch
 * one type for any import failure. The subclasses mark an unsupported file extension and a
 * parameter object of the wrong type. Each class offers the three standard Exception constructors.
 */
using System;
using System.Linq;

namespace EvbeZa.Data.Import
{
    /// <summary>
    /// Base class for file importing exceptions.
    /// </summary>
    public class ImportException : Exception
    {
        public ImportException()
        {
        }

        public ImportException(string message) : base(message)
        {
        }

        public ImportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A Exception derived from <c>ImportException</c>, which indicates an unsupported file.
    /// </summary>
    public class UnsupportedFileException : ImportException
    {
        public UnsupportedFileException()
        {
        }

        public UnsupportedFileException(string message) : base(message)
        {
        }

        /// <summary>
        /// FileImporter.GetPlugin uses this to wrap the error from Single when zero or several
        /// plugins match a type and extension.
        /// </summary>
        public UnsupportedFileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// ImportBase.Import throws this when the parameter object's runtime type differs from the
    /// importer's parameter type.
    /// </summary>
    public class ParameterException : ImportException
    {
        public ParameterException()
        {
        }

        public ParameterException(string message) : base(message)
        {
        }

        public ParameterException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
