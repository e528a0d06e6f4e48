/*
 * Marks a method as an operation, fixing its id, order, version and output parameter Guid at
 * construction with fallbacks for missing values.
 */
using System;
using System.Reflection;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

[AttributeUsage(AttributeTargets.Method)]
public class OperationAttribute : Attribute
{
    public OperationAttribute() : this(null) { }

    public OperationAttribute(string id, int order = 0, string version = null, string outputParameterId = null)
    {
        Order = order;
        // A null, empty or whitespace id is replaced by a new Guid in text form.
        if (string.IsNullOrWhiteSpace(id)) id = Guid.NewGuid().ToString();
        Id = id;
        OutputParameterId = Guid.TryParse(outputParameterId, out var parsedOutputParameterId)
            ? parsedOutputParameterId
            : Guid.NewGuid();
        // An unparsable version falls back to the entry assembly's version, or a fixed version
        // when no entry assembly or version is found.
        Version = Version.TryParse(version, out var parsedVersion)
            ? parsedVersion
            : System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version ?? Version.Parse("1.2.3.4");
    }

    public int Order { get; }
    public string Id { get; }
    public Version Version { get; }
    public Guid OutputParameterId { get; }

    /// <summary>The name the operation is shown under.</summary>
    public string Caption { get; set; }

    public string IconId { get; set; }

    /// <summary>The method reports its own failures in its result instead of throwing.</summary>
    public bool IsExceptionAware { get; set; }
}
