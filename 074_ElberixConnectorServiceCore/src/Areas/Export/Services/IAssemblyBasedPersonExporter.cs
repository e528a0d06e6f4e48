using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;

namespace Elberix.Connector.Service.Core.Areas.Export.Services;

/// <summary>
/// Writes the persons a connector configuration reaches to a file (CSV, one person a row); returns how
/// many it wrote.
/// </summary>
public interface IAssemblyBasedPersonExporter
{
    Task<int> ExportAsync(CoreConnectorConfigurationBase configuration, Stream target, CancellationToken cancellationToken);
}
