using System;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Exceptions;

/// <summary>
/// Thrown when an exception related to data conversion inside the data sync tool.
/// </summary>
[Serializable]
public class DataConversionException : Exception
{
    public DataConversionException()
    {
    }

    public DataConversionException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// ToDbContextKeyValue wraps every conversion failure in this type, keeping the original in
    /// InnerException.
    /// </summary>
    public DataConversionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
