using System;

namespace Elberix.Connector.Service.Core.Areas.Configuration.API.Model
{
  /// <summary>
  ///  Represents a connector configuration in various oData requests.
  /// </summary>
  public class ConnectorConfiguration
  {
    /// <summary>
    ///  Id of the configuration.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    ///  Name of the configuration.
    /// </summary>
    public string? Name { get; set; }
  }
}
