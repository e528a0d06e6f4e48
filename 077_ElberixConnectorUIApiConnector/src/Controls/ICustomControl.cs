/*
 * Contract for a WinForms settings control: it is bound to initialization settings, told when the
 * operation changes, exposes its control, and raises events to replace or request the current
 * operation.
 */
using Elberix.Connector.UI.TaskConfiguration;
using System;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;

namespace Elberix.Connector.UI.ApiConnector.Controls
{
    public interface ICustomControl
    {
        event EventHandler<OperationChangedEventArgs> OperationReplaced;
        event EventHandler<CurrentOperationRequestedEventArgs> CurrentOperationRequested;
        void Bind(InitializeSettings initializeSettings);
        void OperationChanged(OperationMetadata operationMetadata);
        Control GetControl();
    }
}
