/*
 * Embeds the UI of an external editor executable inside this form's panel. When the form is shown,
 * it opens a named-pipe WCF callback service and launches the editor with three fresh pipe names.
 * It then waits up to ten seconds for the editor to connect to a signalling pipe. After that it
 * creates a client to the editor's service and sends an Initialize request carrying the panel and
 * form window handles. Panel resizes are debounced by a timer and forwarded as
 * HostingEnvironmentChange calls, and closing the form shuts the callback service down in the
 * background.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elberix.Connector.UI.Interop.Services;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Connector.UI
{
    public partial class ConnectorMgmtForm : Form
    {
        private readonly ConnectorManagementUIHost connectorManagementUiHost;
        private readonly SharedConnectorConfiguration connectorConfiguration;
        private readonly SharedConnectorTaskUI connectorTaskUI;

        /// <summary>
        /// A thin proxy in which each operation returns the channel's task unchanged.
        /// </summary>
        public class ConnectorManagementUIServiceClient : ClientBase<IConnectorManagementUIService>, IConnectorManagementUIService
        {
            public ConnectorManagementUIServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress endpointAddress) : base(binding, endpointAddress)
            {
            }

            public Task<ManagementInitializeResponse> Initialize(ManagementInitializeRequest request)
            {
                return Channel.Initialize(request);
            }

            public Task<PingResponse> Ping(PingRequest request)
            {
                return Channel.Ping(request);
            }

            public Task<HostingEnvironmentChangeResponse> HostingEnvironmentChange(HostingEnvironmentChangeRequest request)
            {
                return Channel.HostingEnvironmentChange(request);
            }

            public Task<GenericResponse> GenericOperation(GenericRequest request)
            {
                return Channel.GenericOperation(request);
            }
        }

        /// <summary>
        /// Relative endpoint names placed after a pipe name: the first is passed to the editor and
        /// used in the client address, and the second is where this form's callback service
        /// listens.
        /// </summary>
        private const string CSUiServiceAddress = "csmgmtuiservice";
        private const string myServiceAddress = "csmgmtuihostservice";

        private string osPipeName;
        private ServiceHost serviceHost;
        private ConnectorManagementUIServiceClient client;

        /// <summary>
        /// Each panel resize restarts this 250 ms countdown, so a tick fires only after 250 ms with
        /// no further resize.
        /// </summary>
        private readonly System.Windows.Forms.Timer sizeChangedTimer = new System.Windows.Forms.Timer()
        {
            Interval = 250,
            Enabled = false
        };

        public ConnectorMgmtForm(
            SharedConnectorConfiguration     connectorConfiguration, 
            SharedConnectorTaskUI            sharedConnectorTaskUi, 
            Func<string, Guid, Task<string>> relayFunc)
        {
            InitializeComponent();
            // The host gets this form so that a ManagementDone call from the editor can close it.
            connectorManagementUiHost = new ConnectorManagementUIHost(relayFunc, connectorConfiguration.ConnectorService.Value, this);
            this.connectorConfiguration = connectorConfiguration;
            this.connectorTaskUI        = sharedConnectorTaskUi;
            this.panelMgmtUI.SizeChanged += ControlOnSizeChanged;
            this.sizeChangedTimer.Tick += SizeChangedTimerOnTick;
        }

        private void StartServiceHost(IConnectorManagementUIHost hostService, string hostPipeName)
        {
            serviceHost = new ServiceHost(hostService, new Uri($"net.pipe://localhost/" + hostPipeName));
            serviceHost.AddServiceEndpoint(typeof(IConnectorManagementUIHost), new NetNamedPipeBinding()
            {
                MaxReceivedMessageSize = 20971520,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            }, myServiceAddress);

            serviceHost.Open();
        }

        /// <summary>
        /// Because this is an async void event handler, the outer catch keeps any startup failure
        /// from escaping onto the UI thread.
        /// </summary>
        private async void ConnectorMgmtForm_Shown(object sender, EventArgs e)
        {
            try
            {
                string edFilename = this.connectorTaskUI.FileName;
                // Each name is "p" followed by a 32-digit hex GUID, so every launch uses pipe
                // names that no earlier launch has used.
                string uiPipeName = "p" + Guid.NewGuid().ToString("N");
                osPipeName = "p" + Guid.NewGuid().ToString("N");
                string myHostPipeName = "p" + Guid.NewGuid().ToString("N");

                StartServiceHost(connectorManagementUiHost, myHostPipeName);

                // The editor receives its service endpoint name, the signalling pipe and the pipe
                // its service must listen on as three space-separated arguments, and it runs from
                // its own directory.
                Process myProcess = new Process()
                {
                    StartInfo = new ProcessStartInfo(edFilename)
                    {
                        UseShellExecute = false,
                        Arguments = $"{CSUiServiceAddress} {osPipeName} {uiPipeName}",
                        RedirectStandardInput = true,
                        WorkingDirectory = Path.GetDirectoryName(edFilename),
                        WindowStyle = ProcessWindowStyle.Minimized,
                    }
                };
                myProcess.Start();

                try
                {
                    // The editor connecting to this pipe is taken as the sign that it is ready;
                    // the stream is disposed right after the connection is made.
                    using (var waitForConnect = new NamedPipeServerStream(osPipeName, PipeDirection.InOut))
                    {
                        // One 10-second token bounds both the connection wait and the blocking
                        // Wait, and the UI thread is blocked meanwhile. A timeout becomes a
                        // startup failure, while any other exception is swallowed and startup
                        // continues.
                        var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10.0));
                        waitForConnect.WaitForConnectionAsync(cancellationTokenSource.Token)
                            .Wait(cancellationTokenSource.Token);
                    }
                }
                catch (OperationCanceledException)
                {
                    throw new Exception("Failed to start connector configuration UI");
                }
                catch
                {
                    // IGNORE
                }

                // Clear all controls
                panelMgmtUI.Controls.Clear();

                // Call the initialize 
                var response = await SendInitializeRequest(uiPipeName, myHostPipeName, panelMgmtUI.Handle.ToInt64(), this.Handle.ToInt64());
                // Sends the panel's starting size straight after Initialize; the client field used
                // here was set by SendInitializeRequest.
                await client.HostingEnvironmentChange(new HostingEnvironmentChangeRequest() { HostSizeChanged = true, HostHeight = this.panelMgmtUI.Height, HostWidth = this.panelMgmtUI.Width });

                if (response.HasFailed)
                {
                    MessageBox.Show(response.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
               // Any failure during startup, such as a process start error, a service host error
               // or a failed Initialize call, shows its message and closes the form.
               MessageBox.Show(ex.Message);
               Close();
            }
        }

        /// <summary>
        /// The service host is closed on a thread-pool task so that closing the form does not wait
        /// on it, and any errors are ignored.
        /// </summary>
        private void ConnectorMgmtForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (serviceHost != null)
                {
                    Task.Run(() =>
                    {
                        try { serviceHost.Close(); } catch { /* IGNORE */ }
                    });
                }
            }
            catch { /* IGNORE */ }
        }

        /// <summary>
        /// Stores the new client in the field that the resize handler later uses, then awaits the
        /// editor's Initialize reply.
        /// </summary>
        private async Task<ManagementInitializeResponse> SendInitializeRequest(string uiPipeName, string myPipeName, long hostHandle, long formHandle)
        {
            var binding = new NetNamedPipeBinding()
            {
                MaxReceivedMessageSize = 20971520,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            };

            var endpointAddress = new EndpointAddress($"net.pipe://localhost/{uiPipeName}/{CSUiServiceAddress}");

            client = new ConnectorManagementUIServiceClient(binding, endpointAddress);

            // An empty or whitespace version string becomes new Version(), which is 0.0. Any other
            // string goes through Version.Parse, which throws on malformed text, and the Shown
            // handler reports that error.
            var request = new ManagementInitializeRequest()
            {
                ConnectorId = connectorConfiguration.Id.Value,
                EditorSettings = connectorTaskUI.Settings,
                UIHostServiceAddress = $"net.pipe://localhost/{myPipeName}/{myServiceAddress}",
                EditorVersion = String.IsNullOrWhiteSpace(connectorTaskUI.EditorVersion) ? 
                    new Version() : 
                    Version.Parse(connectorTaskUI.EditorVersion),
                EditorAssemblyName = connectorTaskUI.EditorAssemblyName,
                EditorAssemblyVersion = String.IsNullOrWhiteSpace(connectorTaskUI.EditorAssemblyVersion) ? 
                    new Version() : 
                    Version.Parse(connectorTaskUI.EditorAssemblyVersion),
                EditorName = connectorTaskUI.EditorName,
                HostUIHandle = hostHandle,
                HostFormHandle = formHandle
            };

            return await client.Initialize(request);
        }

        private void SizeChangedTimerOnTick(object sender, EventArgs e)
        {
            // While a mouse button is down, as during a drag-resize, the timer keeps ticking every
            // 250 ms, so only one update is sent after the button is released.
            if ((MouseButtons == MouseButtons.None))
            {
                this.sizeChangedTimer.Stop();
                // Runs on the thread pool, reading the panel size off the UI thread; any failure,
                // including a client that has not been created yet, is swallowed.
                Task.Run(async () =>
                {
                    try
                    {
                        await client.HostingEnvironmentChange(new HostingEnvironmentChangeRequest()
                        {
                            HostSizeChanged = true,
                            HostHeight = this.panelMgmtUI.Height,
                            HostWidth = this.panelMgmtUI.Width
                        });
                    }
                    catch
                    {
                        /*IGNORE*/
                    }
                });
            }
        }

        /// <summary>
        /// Stopping and then starting the timer resets its interval, which debounces bursts of
        /// resize events.
        /// </summary>
        private void ControlOnSizeChanged(object sender, EventArgs e)
        {
            this.sizeChangedTimer.Stop();
            this.sizeChangedTimer.Start();
        }
    }
}
