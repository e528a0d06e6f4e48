/*
 * Marker attribute for methods with no data. AllowMultiple permits repeating it.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class BasicAuthorizationAttribute : Attribute
    {
    }
}
