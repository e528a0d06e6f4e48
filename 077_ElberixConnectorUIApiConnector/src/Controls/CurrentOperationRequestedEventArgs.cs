/*
 * Event-argument types for operation events: two carry fixed data set at construction, and the
 * third is filled in by handlers.
 */
using System;

namespace Elberix.Connector.UI.ApiConnector.Controls
{
    public class OperationSelectedEventArgs : EventArgs
    {
        public Elberix.Connector.ApiConnector.Shared.Metadata.Model.OperationMetadata OperationMetadata { get; }
        /// <summary>
        /// Set only through the constructor, so it cannot change after the event is raised.
        /// </summary>
        public bool MetadataWasRefreshed { get; }

        public OperationSelectedEventArgs(Elberix.Connector.ApiConnector.Shared.Metadata.Model.OperationMetadata operationMetadata, bool metadataWasRefreshed)
        {
            OperationMetadata = operationMetadata;
            MetadataWasRefreshed = metadataWasRefreshed;
        }
    }

    public class OperationChangedEventArgs : EventArgs
    {
        public Elberix.Connector.ApiConnector.Shared.DesignTime.OperationRuntimeConfiguration RuntimeConfiguration { get; }

        public OperationChangedEventArgs(Elberix.Connector.ApiConnector.Shared.DesignTime.OperationRuntimeConfiguration runtimeConfiguration)
        {
            RuntimeConfiguration = runtimeConfiguration;
        }
    }

    public class CurrentOperationRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// This is the only settable property here, so a handler can assign the string and the code
        /// that raised the event can read it back after the handlers return.
        /// </summary>
        public string Base64StringOfOperationRuntimeConfiguration { get; set; }

        public CurrentOperationRequestedEventArgs()
        {

        }
    }
}
