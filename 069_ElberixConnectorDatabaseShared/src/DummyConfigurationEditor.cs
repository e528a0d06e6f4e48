/*
 * Editor for the configuration that has no settings. Parsing ignores its input and returns a new
 * configuration, export always writes an empty config element, and the sample is a fixed F#
 * script.
 */
using Elberix.Connector.Database.Shared.Export;
using Elberix.Connector.Database.Shared.Import;
using Elberix.Connector.Shared;
using System;

namespace Elberix.Connector.Database.Shared
{
    public class DummyConfigurationEditor : IConfigurationEditor
    {
        public IConnectorConfiguration ParseConfiguration(string connectorConfiguration, IImportServer server, Action<string, string> addCommonConfiguration)
        {
            return new DummyConfiguration();
        }

        public string ExportConfiguration(IConnectorConfiguration config, IExportServer server)
        {
            return "<config />";
        }

        public string GetSampleCode(IConnectorConfiguration config, IExportServer server)
        {
            // The script requests the variable Test and answers with a fixed message saying there
            // is no default runtime configuration, so the caller must supply one.
            return "#load \"$(packageroot)/Connector1_2/Connector1_2.fsx\"\r\n" +
               "open Connector1_2\r\n" +
               "open System.Xml.Linq\r\n" +
               "\r\n" +
               "let request = REQUEST { returnVariables = [\"Test\"]; inputVariables = dict []; log = null }\r\n" +
               "let output = dict [\"Test\", box \"This connector has no default runtime configuration. You need to specify\n your own runtime configuration.\" ]\r\n" +
               "RESPONSE { Output = output; RequestNumber = request.input.RequestNumber; Log = new XDocument() }";
        }
    }
}
