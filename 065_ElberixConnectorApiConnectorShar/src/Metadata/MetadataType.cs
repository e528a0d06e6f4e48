/*
 * Kinds of metadata request; Unsupported is pinned to zero, so a default value means Unsupported.
 */
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata
{
    public enum MetadataType
    {
        Unsupported = 0, RootNodes, ChildNodes, Operations, Parameters, Full, Wrapped, Misc
    }
}
