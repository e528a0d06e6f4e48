/*
 * Checks by reflection whether a connector assembly and its matching UI assembly can be loaded,
 * and creates connector and UI instances by assembly and type name. The two-string check derives
 * the UI assembly name by appending ".UI" and the UI type name through CreateUiTypeName. The
 * five-argument check takes the UI names directly, and the SharedDesignerConnector overload
 * forwards that object's fields to it.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.UI;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Connector.Designer
{
    #region ReSharper disable
    // ReSharper disable MemberCanBePrivate.Global
    // ReSharper disable UnusedMember.Global
    #endregion

    public static class ConnectorFactory
    {
        public static bool CanCreateConnectorAndUI(string connectorAssemblyName, string connectorTypeName)
        {
            try
            {
                var connectorType = Assembly.Load(connectorAssemblyName).ExportedTypes.FirstOrDefault(t => t.FullName == connectorTypeName);
                // The result rests only on the UI assembly exporting a type with the derived name;
                // for an assembly "X" the UI assembly loaded is "X.UI".
                return Assembly.Load(connectorAssemblyName + ".UI").ExportedTypes.Any(t => t.FullName == CreateUiTypeName(connectorTypeName));
            }
            catch
            {
                // Any exception from loading, such as an assembly that cannot be found, yields
                // false instead of propagating.
                return false;
            }
        }

        public static bool CanCreateConnectorAndUI(SharedDesignerConnector connector)
        {
            return CanCreateConnectorAndUI(connector.AssemblyName, connector.Type, connector.UiAssemblyName, connector.UiType, connector.ConnectorService);
        }

        public static bool CanCreateConnectorAndUI(string assemblyName, string typeName, string uiAssemblyName, string uiTypeName, Guid? connectorConnectorService)
        {
            try
            {
                // A connector that carries a service id counts as creatable without loading any
                // assembly.
                if (connectorConnectorService != null)
                {
                    return true;
                }

                if (assemblyName == null)
                {
                    return false;
                }

                var connectorType = Assembly.Load(assemblyName).ExportedTypes.FirstOrDefault(t => t.FullName == typeName);
                // Loading the connector assembly first makes a load failure there return false
                // too.
                return Assembly.Load(uiAssemblyName).ExportedTypes.Any(t => t.FullName == uiTypeName);
            }
            catch
            {
                return false;
            }
        }


        internal static string CreateUiTypeName(string connectorTypeName)
        {
            // Every occurrence of the namespace text is replaced, and "UI" is appended. For
            // example, ElbeRix.Flow.Connector.Mail.Smtp becomes
            // ElbeRix.Flow.Connector.UI.Mail.SmtpUI.
            return connectorTypeName.Replace("ElbeRix.Flow.Connector", "ElbeRix.Flow.Connector.UI") + "UI";
        }

        public static IFlowConnector CreateConnector(string assemblyName, string typeName)
        {
            // An explicit cast of the unwrapped object throws InvalidCastException if the created
            // type does not implement IFlowConnector.
            return (IFlowConnector)Activator.CreateInstance(assemblyName, typeName).Unwrap();
        }

        public static IFlowConnectorUI CreateConnectorUI(string uiAssemblyName, string uiTypeName)
        {
            return (IFlowConnectorUI) Activator.CreateInstance(uiAssemblyName, uiTypeName).Unwrap();
        }
    }
}
