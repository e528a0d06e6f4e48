/*
 * Method attribute that carries the name of an API key. AllowMultiple lets one method list several
 * key names.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ApiKeyAuthorizationAttribute : Attribute
    {
        public string ApiKeyName { get; }

        public ApiKeyAuthorizationAttribute(string apiKeyName)
        {
            ApiKeyName = apiKeyName;
        }
    }
}
