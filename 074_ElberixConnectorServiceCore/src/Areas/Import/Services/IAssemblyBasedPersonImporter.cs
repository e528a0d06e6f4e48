using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;

namespace Elberix.Connector.Service.Core.Areas.Import.Services;

/// <summary>
/// Creates the persons of a file an exporter wrote under a container of the configuration's system;
/// returns how many it created.
/// </summary>
public interface IAssemblyBasedPersonImporter<TConfig> where TConfig : CoreConnectorConfigurationBase
{
    Task<int> ImportAsync(TConfig configuration, Stream source, string container, CancellationToken cancellationToken);
}
