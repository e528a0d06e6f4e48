/*
 * Attribute, usable several times on one method, that names an API key for that method.
 */
using System;

namespace ElbeRix.Flow.ApiConnector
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
