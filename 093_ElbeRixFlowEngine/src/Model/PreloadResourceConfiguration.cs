/*
 * Immutable settings for preloading a component's resource into a named variable, with an
 * expiration rule and whether expired data may still be used.
 */
using Client.Glossary;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model;

public class PreloadResourceConfiguration(string name, AppId componentId, string variableName, PreloadExpirationType preloadExpirationType, TimeSpan expirationTime, bool allowExpired) : ITypeConvertable
{
    public string Name { get; } = name;
    public AppId ComponentId { get; } = componentId;
    public string VariableName { get; } = variableName;
    public PreloadExpirationType PreloadExpirationType { get; } = preloadExpirationType;
    public TimeSpan ExpirationTime { get; } = expirationTime;
    public bool AllowExpired { get; } = allowExpired;
}
