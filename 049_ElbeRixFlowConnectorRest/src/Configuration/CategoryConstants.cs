/*
 * Heading names passed to the Category attributes on editable configuration properties, so
 * properties sharing a constant are grouped together.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration;

internal class CategoryConstants
{
    internal const string General = "General";
    internal const string Containers = "Containers";
    internal const string Operations = "Operations";
    internal const string Headers = "Headers";
    internal const string StandardHeaders = "Standard headers";
    internal const string DataType = "Data type";
    internal const string Constraints = "Constraints";
    internal const string Advanced = "Advanced";
    internal const string ArrayOptions = "Array options";
}
