// The Flow server's side of the designer's connector import (016 FlowServerUtil and
// FlowServerDefinitionCollection): its environments, its server id and, per environment, a connector
// package (014's layout: Configurations.xml in a System.IO.Packaging zip, each setting AES-encrypted with
// the FlowConnectorConfiguration shared secret) of the connectors --DesignerConnectors:N gives
// (ConnectorName, InstanceName, AssemblyName, ClassName, Version, Settings:{key}); environments from
// --Environments (comma separated, default Production), the id from --ServerId (default a fresh one).
using System.IO.Packaging;
using System.Xml.Linq;
using ElbeRix.Cryptography;

public static class ConnectorDesignerApi
{
    public static void MapConnectorDesigner(this WebApplication app)
    {
        var configuration = app.Configuration;
        var environments = (configuration["Environments"] ?? "Production").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        var serverId = configuration["ServerId"] ?? Guid.NewGuid().ToString();
        app.MapGet("/api/Environments/GetInfo", () => Results.Text(new XElement("ArrayOfEnvironmentInfo",
            environments.Select((name, i) => new XElement("EnvironmentInfo", new XElement("Id", i + 1), new XElement("Name", name)))).ToString(), "application/xml"));
        app.MapGet("/api/ConnectorConfiguration/GetServerId", () => Results.Text(serverId));
        app.MapGet("/api/ConnectorConfiguration/GetConnectors", (string environmentName) => environments.Contains(environmentName)
            ? Results.Bytes(Package(configuration.GetSection("DesignerConnectors").Get<List<DesignerConnector>>() ?? new()), "application/octet-stream")
            : Results.NotFound());
    }

    private static byte[] Package(List<DesignerConnector> connectors)
    {
        var secret = Crypto.GetSharedSecret(Crypto.SharedSecret.FlowConnectorConfiguration);
        var stream = new MemoryStream();
        using (var package = System.IO.Packaging.Package.Open(stream, FileMode.Create))
        using (var part = package.CreatePart(new Uri("/Configurations.xml", UriKind.Relative), "application/xml", CompressionOption.Maximum).GetStream())
            new XDocument(new XElement("configuration",
                new XElement("connectors", connectors.Select(c => new XElement("connector",
                    new XElement("connectorName", c.ConnectorName), new XElement("connectorInstanceName", c.InstanceName),
                    new XElement("assemblyName", c.AssemblyName), new XElement("className", c.ClassName),
                    new XElement("connectorVersion", c.Version ?? "1.0"),
                    new XElement("settings", c.Settings.Select(s => new XElement("setting", new XAttribute("name", s.Key), Crypto.EncryptStringAES(s.Value, secret))))))),
                new XElement("userCustomProperties"), new XElement("environmentCustomProperties"))).Save(part);
        return stream.ToArray();
    }

    private class DesignerConnector
    {
        public string ConnectorName { get; set; }
        public string InstanceName { get; set; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string Version { get; set; }
        public Dictionary<string, string> Settings { get; set; } = new();
    }
}
