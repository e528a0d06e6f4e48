/*
 * Attribute that carries a logging category name, exposed through LoggingCategory.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Logging;

public class LoggingCategoryAttribute : Attribute
{
    public string LoggingCategory { get; }
    public LoggingCategoryAttribute(string loggingCategory)
    {
        LoggingCategory = loggingCategory;
    }
}
