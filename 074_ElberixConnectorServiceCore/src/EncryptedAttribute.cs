/*
 * Marker attribute with no members, placed at most once on a property and not inherited.
 */
namespace Elberix.Connector.Service.Core;

[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public sealed class EncryptedAttribute : Attribute
{
    public EncryptedAttribute() : base() 
    {
    }
}
