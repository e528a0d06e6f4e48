using System;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.Connector;
using ElbeRix.Framework.Diagnostic;
using System.IO;

namespace ElbeRix.Flow.ApiConnector
{
    public abstract class AssemblyGenerationConnectorBase<T> : ApiConnectorBase
    {
        protected abstract string ConnectorExtension { get; }

        public Version GetCurrentVersionOfConnectorOrNull(IFlowConnectorPrivateStorage storage, string name)
        {
            // The prefix match ignores case, but the ".dll" suffix match is case-sensitive.
            var existingConnectors = storage.FileNames.Where(f =>
                f.StartsWith(GetAssemblyName(name), StringComparison.OrdinalIgnoreCase) && f.EndsWith(".dll"))
              .ToArray();

            if (!existingConnectors.Any())
            {
                return null;
            }

            return existingConnectors.Max(existingConnector =>
            {
                var path = storage.GetAbsolutPath(existingConnector);

                // Each matching file is loaded into the process just to read its version.
                var assembly = Assembly.LoadFile(path);

                return assembly.GetName().Version;
            });
        }

        public Version GetNextVersionOfConnector(IFlowConnectorPrivateStorage storage, string name)
        {
            var currentVersion = GetCurrentVersionOfConnectorOrNull(storage, name);

            if (currentVersion == null)
            {
                return new Version(1, 0, 0, 0);
            }

            return new Version(currentVersion.Major, currentVersion.Minor, currentVersion.Build, currentVersion.Revision + 1);
        }

        public string GetAssemblyName(string connectorName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            // Removes the characters that Path.GetInvalidFileNameChars reports for the running
            // platform. With extension "X", "Sales Orders" becomes "Sales_Orders.X".
            var sanitizedName = new string(connectorName.Where(c => !invalidChars.Contains(c)).ToArray());
            return $"{sanitizedName.Replace(" ", "_")}.{ConnectorExtension}";
        }

        public override bool SupportsOutputConfiguration { get { return true; } }

        public abstract CompiledAssembly GenerateConnector(T basis, string connectorName, Version assemblyVersion, IOperationProgressInfo operationProgressInfo);
    }
}
