/*
 * Implements IConnectorProvider with no connectors behind it. Collection members return empty
 * sequences, and the reload and missing-connector tasks complete at once without doing anything.
 * Lookups either return null or throw NotSupportedException. No state is held, so members can be
 * called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector.UI;

namespace ElbeRix.Flow.Connector.Designer
{
  public class NullConnectorProvider : IConnectorProvider
  {
    public IEnumerable<SharedDesignerConnector> Configurations => Enumerable.Empty<SharedDesignerConnector>();
    public IEnumerable<SharedApplicationPackageDesignerConnector> ApplicationPackageConnectorConfigurations => Enumerable.Empty<SharedApplicationPackageDesignerConnector>();
    public IEnumerable<string> InstanceNames => Enumerable.Empty<string>();
    /// <summary>
    /// A new empty list is created on every access rather than sharing one instance.
    /// </summary>
    public IReadOnlyList<SharedCustomProperty> CustomProperties => new List<SharedCustomProperty>();
    /// <summary>
    /// Lookups expected to yield a connector throw NotSupportedException.
    /// GetConnectorByInstanceNameOrNull and GetConnectorUIByIdOrNull return null instead.
    /// </summary>
    public IFlowConnector GetConnectorByIdOrNull(System.Guid connectorId) { throw new System.NotSupportedException(); }
    public IFlowConnector GetConnectorByInstanceName(string connectorInstanceName) { throw new System.NotSupportedException(); }
    public IFlowConnector GetConnectorByInstanceNameOrNull(string connectorInstanceName) => null;
    public string GetConnectorSpeciesByInstanceName(string connectorInstanceName) { throw new System.NotSupportedException(); }
    public IFlowConnectorUI GetConnectorUIByInstanceName(string connectorInstanceName) { throw new System.NotSupportedException(); }
    public IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string connectorInstanceName) { throw new System.NotSupportedException(); }
    /// <summary>
    /// Reports no missing connectors through an already completed task that holds an empty array,
    /// so awaiting it finishes immediately.
    /// </summary>
    public Task<string[]> GetMissingConnectorsAsync() => Task.FromResult(new string[0]);
    public Task ReloadConnectors(bool silent, bool checkLicense) => Task.CompletedTask;
    public Task ReloadCustomProperties(bool silent) => Task.CompletedTask;
    public System.Guid TempRevisionId => System.Guid.Empty;
    public IFlowConnectorUI GetConnectorUIByIdOrNull(System.Guid id) => null;
    public string GetConnectorSpeciesById(System.Guid id) { throw new System.NotSupportedException(); }
  }
}
