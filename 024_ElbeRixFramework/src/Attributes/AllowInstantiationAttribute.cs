/*
 * Repeatable class- or method-level attribute carrying a target type and a description; it only
 * stores them and checks nothing.
 */
namespace ElbeRix.Framework.Attributes;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
public class AllowInstantiationAttribute : Attribute
{
    public AllowInstantiationAttribute(Type targetType, string description)
    {
        TargetType = targetType;
        Description = description;
    }

    public Type TargetType { get; }
    public string Description { get; }
}
