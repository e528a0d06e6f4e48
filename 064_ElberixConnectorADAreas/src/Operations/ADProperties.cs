using System.DirectoryServices;

namespace Elberix.Connector.AD.Areas.Operations;

/// <summary>
/// Reads and writes one directory property of an entry as text.
/// </summary>
internal static class ADProperties
{
    /// <summary>The first value as text, or "" when the entry has none.</summary>
    internal static string GetProperty(DirectoryEntry entry, string propertyName) =>
        entry.Properties.Contains(propertyName) ? entry.Properties[propertyName][0]?.ToString() ?? "" : "";

    /// <summary>
    /// Writes the value and commits it; "" removes a property the entry has, null leaves it as it is.
    /// </summary>
    internal static void SetProperty(DirectoryEntry entry, string propertyName, string propertyValue)
    {
        if (propertyValue == null || (propertyValue.Length == 0 && !entry.Properties.Contains(propertyName)))
            return;
        if (propertyValue.Length > 0)
            entry.Properties[propertyName].Value = propertyValue;
        else
            entry.Properties[propertyName].Clear();
        entry.CommitChanges();
    }
}
