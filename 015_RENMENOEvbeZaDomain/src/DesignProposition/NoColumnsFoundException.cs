using System;

namespace RENMENO.EvbeZa.Domain.DesignProposition
{
  /// <summary>
  /// Exception that is thrown when user ask for column which does not exist
  /// </summary>
  public class NoColumnsFoundException : Exception
  {
    /// <summary>
    /// Uses a fixed message, so no column index is reported.
    /// </summary>
    public NoColumnsFoundException()
      : base("No columns found!")
    {
    }
  }

  /// <summary>
  /// Exception that is thrown when inverter source is null and it is asked about new element /configuration creation inside columns
  /// </summary>
  public class NoInvertersFromSourceException : Exception
  {
    /// <summary>
    /// Same fixed-message pattern as the column exception above.
    /// </summary>
    public NoInvertersFromSourceException()
      : base("No inverters from source!")
    {
    }
  }
}
