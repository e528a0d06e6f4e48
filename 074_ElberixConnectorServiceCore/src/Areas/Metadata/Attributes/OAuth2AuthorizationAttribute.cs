/*
 * Method attribute that describes an OAuth2 authorization entry: a scope, its description, a flow
 * name and optional authorization and token URLs. AllowMultiple lets a method list several
 * entries.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class OAuth2AuthorizationAttribute : Attribute
{
    public string Scope { get; }

    public string ScopeDescription { get; }

    public string Flow { get; }

    public string AuthorizationUrl { get; }

    public string TokenUrl { get; }

    /// <summary>
    /// authorizationUrl and tokenUrl default to null when omitted, and no argument is checked.
    /// </summary>
    public OAuth2AuthorizationAttribute(string scope, string scopeDescription, string flow, string authorizationUrl = null, string tokenUrl = null)
    {
        Scope = scope;
        ScopeDescription = scopeDescription;
        Flow = flow;
        AuthorizationUrl = authorizationUrl;
        TokenUrl = tokenUrl;
    }
}
