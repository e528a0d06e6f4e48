/*
 * Wraps one remembered server connection for display. It exposes the connection's address as a
 * string and its server name, plus a command that passes this same connection to the connect
 * action supplied by its owner.
 */
using ElbeRix.Flow.Client.Presenter.Unconnected;
using System;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Unconnected
{
    public class HistoricalFlowServerViewModel
    {
        private readonly HistoricalFlowServerConnection _model;
        private readonly Cmd _connect;

        public HistoricalFlowServerViewModel(HistoricalFlowServerConnection model, Action<HistoricalFlowServerConnection> connectAction)
        {
            _model = model;
            _connect = new Cmd(
                () => connectAction.Invoke(_model));
        }

        public string Address => (string)_model.Address;
        public string ServerName => _model.ServerName;

        public ICommand ConnectCommand => _connect;
    }
}
