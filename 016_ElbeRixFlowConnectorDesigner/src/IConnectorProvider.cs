/*
 * Declares what the designer needs from a source of connectors: connector configurations,
 * application package configurations, instance names and custom properties. It also declares
 * lookups of connector and UI objects by instance name or id, a species string per connector, and
 * asynchronous reloads of connectors and custom properties. Implementations decide how these
 * members relate to one another.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector.UI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.Designer
{
    #region ReSharper disable
    // ReSharper disable MemberCanBePrivate.Global
    // ReSharper disable UnassignedGetOnlyAutoProperty
    #endregion
    public interface IConnectorProvider
    {
        Guid TempRevisionId { get; }

        IEnumerable<SharedDesignerConnector> Configurations { get; }

        IEnumerable<SharedApplicationPackageDesignerConnector> ApplicationPackageConnectorConfigurations { get; }

        IEnumerable<string> InstanceNames { get; }

        IReadOnlyList<SharedCustomProperty> CustomProperties { get; }

        /// <summary>
        /// Three UI lookups are declared, two of them by instance name, in variants with and
        /// without the OrNull suffix.
        /// </summary>
        IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string connectorInstanceName);
        IFlowConnectorUI GetConnectorUIByIdOrNull(Guid id);
        IFlowConnectorUI GetConnectorUIByInstanceName(string connectorInstanceName);

        IFlowConnector GetConnectorByInstanceNameOrNull(string connectorInstanceName);

        IFlowConnector GetConnectorByInstanceName(string connectorInstanceName);

        string GetConnectorSpeciesByInstanceName(string connectorInstanceName);
        string GetConnectorSpeciesById(Guid id);

        /// <summary>
        /// The interface itself gives no meaning to silent or checkLicense; implementations decide
        /// how they act.
        /// </summary>
        Task ReloadConnectors(bool silent, bool checkLicense);

        Task ReloadCustomProperties(bool silent);

        Task<string[]> GetMissingConnectorsAsync();

        IFlowConnector GetConnectorByIdOrNull(Guid connectorId);
    }
}
