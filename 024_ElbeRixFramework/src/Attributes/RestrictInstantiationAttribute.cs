namespace ElbeRix.Framework.Attributes;

/// <summary>
/// Marks constructors that can only be accessed through allowed usages.
/// </summary>
[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false)]
public sealed class RestrictInstantiationAttribute : Attribute
{
}
