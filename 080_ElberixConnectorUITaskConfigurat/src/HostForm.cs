using System;
using System.IO.Pipes;
using System.ServiceModel;
using System.Windows.Forms;
using Elberix.Connector.UI.Interop.Services;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// The task configuration host's window. Its arguments are the service's address, the designer's
    /// handshake pipe and this process's pipe: once loaded it serves TaskConfigurationUIService on
    /// net.pipe://localhost/{pipe}/{address} and connects to the handshake pipe to tell the designer it is
    /// up. An editor the designer has done with rests in its panel (RestingPlace) until the next task.
    /// </summary>
    public class HostForm : Form
    {
        private readonly string[] startupArgs;
        private readonly Panel restingPlace = new Panel { Dock = DockStyle.Fill };
        private ServiceHost serviceHost;

        public HostForm(string[] startupArgs)
        {
            this.startupArgs = startupArgs;
            this.Text = "Task configuration";
            this.Controls.Add(this.restingPlace);
            this.Service = new TaskConfigurationUIService(this);
        }

        public TaskConfigurationUIService Service { get; }

        public IntPtr RestingPlace => this.restingPlace.Handle;

        /// <summary>
        /// Opened here, on the window's thread, so that the service's calls run on it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.serviceHost = new ServiceHost(this.Service, new Uri("net.pipe://localhost/" + this.startupArgs[2]));
            this.serviceHost.AddServiceEndpoint(typeof(IConnectorTaskConfigurationUIService), new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = 2147483647L,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            }, this.startupArgs[0]);
            this.serviceHost.Open();
            using (var handshake = new NamedPipeClientStream(".", this.startupArgs[1], PipeDirection.InOut))
            {
                handshake.Connect(10000);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this.serviceHost?.Abort();
            base.OnFormClosed(e);
        }
    }
}
