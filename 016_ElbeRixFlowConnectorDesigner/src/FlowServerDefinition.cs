/*
 * Represents one Flow server environment by its id, address, environment name and a connector
 * package file, and serves connectors, their UIs and custom properties read from that package.
 * FromXml reads the four identifying strings, loads the package from the given directory and
 * builds the instance. UpdateFromPackageFile later replaces all package-derived state in place.
 * ToXml writes back only the identifying strings, so package contents are always reread from disk.
 * Lookups by instance name search the connector list and ask ConnectorFactory whether both
 * connector and UI can be built, while every lookup by Guid returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Xml.Linq;

using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Connector.UI;
using System.Collections.Concurrent;

namespace ElbeRix.Flow.Connector.Designer
{
  /// <summary>
  /// Holds three pieces of package-derived state (the connector list and the two custom property
  /// lists) next to identity fields; only UpdateFromPackageFile changes them after construction.
  /// </summary>
  public class FlowServerDefinition : IConnectorProvider
  {
    /// <summary>
    /// Thrown directly by GetConnectorUIByInstanceName, and also used as the inner exception when
    /// GetConnectorByInstanceName finds that ConnectorFactory cannot build the connector and its
    /// UI.
    /// </summary>
    public class CannotCreateConnectorUiException : Exception
    {
      public CannotCreateConnectorUiException()
        : base("Not possible to create user interface")
      {
      }
    }

    /// <summary>
    /// Used only as the inner exception of CannotCreateConnectorException when no configuration has
    /// the requested instance name.
    /// </summary>
    public class MissingConnectorConfigurationExecption : Exception
    {
      public MissingConnectorConfigurationExecption()
        : base("Missing configuration")
      {
      }
    }

    /// <summary>
    /// Every failure in GetConnectorByInstanceName surfaces as this type, with the requested name
    /// kept so callers can report which instance failed.
    /// </summary>
    public class CannotCreateConnectorException : Exception
    {
      public string ConnectorInstanceName { get; private set; }
      public CannotCreateConnectorException(string connectorInstanceName, Exception innerException)
        : base("Unable to create connector", innerException)
      {
        ConnectorInstanceName = connectorInstanceName;
      }
    }

    /// <summary>
    /// The four strings must be non-empty, while lastUpdateTime is taken as given; null custom
    /// property sequences just leave the corresponding lists empty.
    /// </summary>
    public FlowServerDefinition(string serverId, string address, string environmentName, string packageFileName, DateTime lastUpdateTime, IEnumerable<FlowConnectorConfiguration> connectors, IEnumerable<Common.CustomProperty> environmentCustomProperties, IEnumerable<Common.CustomProperty> userCustomProperties)
    {
      if (string.IsNullOrEmpty(serverId))
      {
        throw new ArgumentException("Argument 'serverId' must not be null or empty");
      }
      if (string.IsNullOrEmpty(address))
      {
        throw new ArgumentException("Argument 'address' must not be null or empty");
      }
      if (string.IsNullOrEmpty(environmentName))
      {
        throw new ArgumentException("Argument 'environmentName' must not be null or empty");
      }
      if (string.IsNullOrEmpty(packageFileName))
      {
        throw new ArgumentException("Argument 'packageFileName' must not be null or empty");
      }

      // Copied into a new list, so later changes to the caller's sequence do not reach this
      // object.
      this.connectors = connectors.ToList();
      if (environmentCustomProperties != null)
      {
        this.environmentCustomProperties.AddRange(environmentCustomProperties);
      }
      if (userCustomProperties != null)
      {
        this.userCustomProperties.AddRange(userCustomProperties);
      }
      Address = address;
      EnvironmentName = environmentName;
      PackageFileName = packageFileName;
      LastUpdateTime = lastUpdateTime;
      ServerId = serverId;
    }

    public string Address{ get; private set; }
    public string EnvironmentName{ get; private set;}
    public string PackageFileName { get; private set; }
    public DateTime LastUpdateTime { get; private set; }
    public string ServerId { get; private set; }
    public IEnumerable<FlowConnectorConfiguration> ConnectorConfigurations
    {
      get
      {
        return connectors;
      }
    }

    /// <summary>
    /// UpdateFromPackageFile replaces this list with a new one, but clears and refills the two
    /// property lists in place, so the lists handed out by EnvironmentCustomProperties and
    /// UserCustomProperties see those updates.
    /// </summary>
    List<FlowConnectorConfiguration> connectors;
    List<Common.CustomProperty> environmentCustomProperties = new List<Common.CustomProperty>();
    List<Common.CustomProperty> userCustomProperties = new List<Common.CustomProperty>();

    /// <summary>
    /// The file check and package load come before any field is assigned, so a missing or
    /// unloadable package leaves the previous state intact; id, address and environment name never
    /// change here.
    /// </summary>
    internal void UpdateFromPackageFile(string newPackageFileName, DirectoryInfo packageDirectory)
    {
      var newPackageFile = new FileInfo(Path.Combine(packageDirectory.FullName, newPackageFileName));
      if (!newPackageFile.Exists)
      {
        throw new FileNotFoundException("Could not find package file");
      }
      var package = new FlowConnectorPackage(newPackageFile);
      // The timestamp is the file's last write time, not the time of the update.
      LastUpdateTime = newPackageFile.LastWriteTime;
      connectors = package.ConnectorConfigurations.ToList();
      PackageFileName = newPackageFileName;
      environmentCustomProperties.Clear();
      environmentCustomProperties.AddRange(package.EnvironmentCustomProperties);
      userCustomProperties.Clear();
      userCustomProperties.AddRange(package.UserCustomProperties);
    }

    /// <summary>
    /// Gives, for example, "Test @ host01" for environment "Test" at address "host01".
    /// </summary>
    public override string ToString()
    {
      return EnvironmentName + " @ " + Address;
    }

    public XElement ToXml()
    {
      return new XElement("server", new XElement("serverId", ServerId),
                                    new XElement("address", Address),
                                    new XElement("environmentName", EnvironmentName),
                                    new XElement("packageFileName", PackageFileName));
    }

    /// <summary>
    /// A missing child element makes Element return null and the Value access throws; an empty
    /// value gets through here but is rejected by the constructor.
    /// </summary>
    public static FlowServerDefinition FromXml(XElement element, DirectoryInfo packageDirectory)
    {
      var serverId = element.Element("serverId").Value;
      var address = element.Element("address").Value;
      var environmentName = element.Element("environmentName").Value;
      var packageFileName = element.Element("packageFileName").Value;

      var packageFile = new FileInfo(Path.Combine(packageDirectory.FullName, packageFileName));
      if (!packageFile.Exists)
      {
        throw new FileNotFoundException("Could not find package file");
      }
      var package = new FlowConnectorPackage(packageFile);
      return new FlowServerDefinition(serverId, address, environmentName, packageFileName, packageFile.LastWriteTime, package.ConnectorConfigurations, package.EnvironmentCustomProperties, package.UserCustomProperties);
    }

    /// <summary>
    /// The first exact, case-sensitive match wins, so of two configurations with the same instance
    /// name only the earlier one can ever be found.
    /// </summary>
    FlowConnectorConfiguration GetConfigurationOrNull(string connectorInstanceName)
    {
      return connectors.FirstOrDefault(c => c.ConnectorInstanceName == connectorInstanceName);
    }

    /// <summary>
    /// Deferred query, evaluated again on each enumeration, so it follows the current connector
    /// list and whatever ConnectorFactory reports at that moment.
    /// </summary>
    public IEnumerable<string> InstanceNames
    {
      get
      {
        return ConnectorConfigurations.Where(c => ConnectorFactory.CanCreateConnectorAndUI(c.AssemblyName, c.ClassName))
                                      .Select(c => c.ConnectorInstanceName);
      }
    }

    /// <summary>
    /// Returns the backing list itself, not a copy.
    /// </summary>
    public IReadOnlyList<Common.CustomProperty> EnvironmentCustomProperties
    {
      get
      {
        return environmentCustomProperties;
      }
    }

    public IReadOnlyList<Common.CustomProperty> UserCustomProperties
    {
      get
      {
        return userCustomProperties;
      }
    }

    /// <summary>
    /// The UI comes from a sibling assembly named after the connector's assembly plus ".UI", so
    /// assembly "Foo" with class "Bar" loads from "Foo.UI" the type that CreateUiTypeName derives
    /// from "Bar".
    /// </summary>
    public IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string connectorInstanceName)
    {
      var config = GetConfigurationOrNull(connectorInstanceName);
      if (config != null && ConnectorFactory.CanCreateConnectorAndUI(config.AssemblyName, config.ClassName))
      {
        return ConnectorFactory.CreateConnectorUI(config.AssemblyName + ".UI", ConnectorFactory.CreateUiTypeName(config.ClassName));
      }
      return null;
    }

    /// <summary>
    /// Turns the null result of the OrNull variant into a CannotCreateConnectorUiException, without
    /// saying whether the name or the factory check failed.
    /// </summary>
    public IFlowConnectorUI GetConnectorUIByInstanceName(string connectorInstanceName)
    {
      var connectorUI = GetConnectorUIByInstanceNameOrNull(connectorInstanceName);
      if (connectorUI != null)
      {
        return connectorUI;
      }

      throw new CannotCreateConnectorUiException();
    }

    /// <summary>
    /// Checks run in order: configuration present, then factory able to build connector and UI,
    /// then creation and initialization with the package settings.
    /// </summary>
    public IFlowConnector GetConnectorByInstanceName(string connectorInstanceName)
    {
      var config = GetConfigurationOrNull(connectorInstanceName);
      if (config == null)
      {
        throw new CannotCreateConnectorException(connectorInstanceName, new MissingConnectorConfigurationExecption());
      }
      if (!ConnectorFactory.CanCreateConnectorAndUI(config.AssemblyName, config.ClassName))
      {
        throw new CannotCreateConnectorException(connectorInstanceName, new CannotCreateConnectorUiException());
      }
      try
      {
        var connector = ConnectorFactory.CreateConnector(config.AssemblyName, config.ClassName);
        // The storage and the connector id are always null here.
        connector.Initialize(config.Settings, null, connectorInstanceName, null);
        return connector;
      }
      catch(Exception ex)
      {
        // Errors from creation or Initialize are wrapped, so callers only need to catch
        // CannotCreateConnectorException.
        throw new CannotCreateConnectorException(connectorInstanceName, ex);
      }
    }

    /// <summary>
    /// Swallows every exception from GetConnectorByInstanceName, so a missing configuration and a
    /// failed initialization both yield null.
    /// </summary>
    public IFlowConnector GetConnectorByInstanceNameOrNull(string connectorInstanceName)
    {
      try
      {
        return GetConnectorByInstanceName(connectorInstanceName);
      }
      catch
      {
        return null;
      }
    }

    // The provider members a package from a Flow server has: its connectors carry no ids, no species
    // beyond their connector name, and are reloaded by FlowServerDefinitionCollection.UpdateAsync.
    public Guid TempRevisionId => Guid.Empty;

    /// <summary>
    /// Projects each configuration lazily; settings are copied into a new dictionary and the
    /// version becomes its string form.
    /// </summary>
    public IEnumerable<Communication.DC.SharedDesignerConnector> Configurations => connectors.Select(c => new Communication.DC.SharedDesignerConnector
      { Name = c.ConnectorInstanceName, Species = c.ConnectorName, Type = c.ClassName, AssemblyName = c.AssemblyName, Configuration = c.Settings.ToDictionary(kv => kv.Key, kv => kv.Value), Version = c.ConnectorVersion.ToString() });

    /// <summary>
    /// Always empty, since these connectors come from a server package and not from an application
    /// package.
    /// </summary>
    public IEnumerable<Communication.DC.SharedApplicationPackageDesignerConnector> ApplicationPackageConnectorConfigurations => Enumerable.Empty<Communication.DC.SharedApplicationPackageDesignerConnector>();

    /// <summary>
    /// Only names are exposed, environment properties first and then user properties, with
    /// duplicate names kept.
    /// </summary>
    public IReadOnlyList<Communication.DC.Administration.SharedCustomProperty> CustomProperties => environmentCustomProperties.Concat(userCustomProperties)
      .Select(p => new Communication.DC.Administration.SharedCustomProperty { Name = p.Name }).ToList();

    public IFlowConnectorUI GetConnectorUIByIdOrNull(Guid id) => null;

    public string GetConnectorSpeciesByInstanceName(string connectorInstanceName) => GetConfigurationOrNull(connectorInstanceName)?.ConnectorName;

    public string GetConnectorSpeciesById(Guid id) => null;

    /// <summary>
    /// Returns at once, because connectors change only through UpdateFromPackageFile.
    /// </summary>
    public System.Threading.Tasks.Task ReloadConnectors(bool silent, bool checkLicense) => System.Threading.Tasks.Task.CompletedTask;

    public System.Threading.Tasks.Task ReloadCustomProperties(bool silent) => System.Threading.Tasks.Task.CompletedTask;

    /// <summary>
    /// Lists the instance names that InstanceNames leaves out, computed synchronously and wrapped
    /// in an already completed task.
    /// </summary>
    public System.Threading.Tasks.Task<string[]> GetMissingConnectorsAsync() => System.Threading.Tasks.Task.FromResult(
      connectors.Where(c => !ConnectorFactory.CanCreateConnectorAndUI(c.AssemblyName, c.ClassName)).Select(c => c.ConnectorInstanceName).ToArray());

    public IFlowConnector GetConnectorByIdOrNull(Guid connectorId) => null;
  }
}
