/*
 * Hosts a connector's task configuration UI in a separate process and links the two over WCF named
 * pipes in both directions. Bind opens a callback service for the UI process and reuses or starts
 * a UI process for the connector. It then sends an Initialize request carrying the task config,
 * the flow variables and the window handles. Size changes of the panel are debounced and pushed to
 * the UI. StateChanged folds reported state into properties and events. OnClosing or
 * CommandElementContents pulls the finished configuration back by Export and caches it as a
 * ConnectorServiceTask.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.ConnectorService;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.Interop.Services;
using ElbeRix.Controls;
using ElbeRix.Controls.Forms;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Diagnostic;
using VariableType = Elberix.Connector.Shared.DesignTime.Model.VariableType;

namespace ElbeRix.Flow.Connector.UI
{
    public class ConnectorServiceTaskEditor : IFlowConnectorTaskEditor
    {
        #region Static members

        /// <summary>
        /// Maps a connector id to the pipe name of its UI process, shared by all editor instances
        /// in the process, so a later Bind can reuse a UI process that still answers a ping instead
        /// of starting a new one.
        /// </summary>
        private static readonly Dictionary<Guid, string> RunningUIServices = new Dictionary<Guid, string>();

        #endregion Static members

        #region Private members

        /// <summary>
        /// Uppdatera storleken på connectorns panel.
        /// </summary>
        private readonly System.Windows.Forms.Timer sizeChangedTimer = new System.Windows.Forms.Timer { Interval = 250, Enabled = false };

        /// <summary>
        /// Tilldelat ConnectorTaskUI.
        /// </summary>
        private readonly SharedConnectorTaskUI connectorTaskUI;

        /// <summary>
        /// Den connector som editorn ska visa upp.
        /// </summary>
        private readonly Guid connectorServiceId;

        /// <summary>
        /// The instance of the connector type.
        /// </summary>
        private readonly IFlowConnector connectorInstance;

        /// <summary>
        /// The private storage of the flowserver.
        /// </summary>
        private readonly IFlowConnectorPrivateStorage storage;

        /// <summary>
        /// The function that return the proxy-url of the metadataservice.
        /// </summary>
        private readonly Func<string, Guid, string> metadataServiceFunc;

        /// <summary>
        /// Hosts the IUIHostService callback endpoint that the UI process is pointed at through
        /// UIHostServiceAddress.
        /// </summary>
        private ServiceHost serviceHost;

        private Process uiProcess;

        /// <summary>
        /// Client for the UI process's caasuiservice endpoint; stays null until Bind has sent
        /// Initialize, which SendIt tolerates through its null check.
        /// </summary>
        private IWcfClient<IConnectorTaskConfigurationUIService> uiService;

        /// <summary>
        /// Starts empty so StateChanged raises HelpContextChanged only once a request carries a
        /// different context.
        /// </summary>
        private string helpContext = string.Empty;

        /// <summary>
        /// Passed as the first command-line argument of the UI process and used as the last path
        /// segment when addressing its service.
        /// </summary>
        private const string CaaSUiServiceAddress = "caasuiservice";

        private const string myServiceAddress = "caasuihostservice";

        /// <summary>
        /// Starts as None, so a first StateChanged that also reports None raises no
        /// RootOutputTypeChanged.
        /// </summary>
        private VariableType outputType = VariableType.None;

        /// <summary>
        /// Current ConnectorServiceTask.
        /// </summary>
        private ConnectorServiceTask task;

        #endregion Private members

        #region Constructor

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="connectorTaskUI">ConnectorTaskUI.</param>
        /// <param name="connectorServiceId">Connector.</param>
        /// <param name="connectorInstance">The instance of the connector type</param>
        /// <param name="storage">The private storages of the flowserver.</param>
        /// <param name="metadataServiceFunc">The function that return the proxy-url of the metadataservice.</param>
        public ConnectorServiceTaskEditor(SharedConnectorTaskUI connectorTaskUI, Guid connectorServiceId, IFlowConnector connectorInstance, IFlowConnectorPrivateStorage storage, Func<string, Guid, string> metadataServiceFunc)
        {
            this.connectorTaskUI = connectorTaskUI;
            this.connectorServiceId = connectorServiceId;
            this.connectorInstance = connectorInstance;
            // A missing storage falls back to one keyed by the connector id's string form; the
            // executable and working folder paths are resolved through it.
            if (storage == null)
            {
                storage = new FlowConnectorPrivateStorage(connectorServiceId.ToString());
            }

            this.storage = storage;
            this.metadataServiceFunc = metadataServiceFunc;
            // The editor's visible surface is a bare panel whose handle is handed to the UI
            // process as HostUIHandle.
            this.Control = new Panel();
            this.Control.SizeChanged += this.ControlOnSizeChanged;
            this.sizeChangedTimer.Tick += this.SizeChangedTimerOnTick;
        }

        private void SizeChangedTimerOnTick(object sender, EventArgs e)
        {
            // Sends only once no mouse button is held, so a resize drag is reported once at the
            // end; while a button is down the timer keeps running and checks again every 250 ms.
            if (Control.MouseButtons == MouseButtons.None)
            {
                this.sizeChangedTimer.Stop();
                // Runs the WCF call on the thread pool so the UI thread is not blocked by the pipe
                // round trip.
                Task.Run(() => this.SendIt());
            }
        }

        private void ControlOnSizeChanged(object sender, EventArgs eventArgs)
        {
            // Stop then Start restarts the 250 ms countdown, so resizes at 0, 100 and 200 ms
            // produce one tick at about 450 ms.
            this.sizeChangedTimer.Stop();
            this.sizeChangedTimer.Start();
        }

        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Pings a pipe to see if is alive
        /// </summary>
        /// <param name="pipeName">The pipe to ping.</param>
        /// <returns></returns>
        private static bool PingPipeService(string pipeName)
        {
            try
            {
                // Builds a short-lived client on the same address layout SendInitializeRequest
                // uses, disposed after the single ping.
                using (var client = new WcfClient<IConnectorTaskConfigurationUIService>(new ChannelFactoryBuilder(), new NetNamedPipeBinding(), "net.pipe://localhost/" + pipeName + "/caasuiservice"))
                {
                    return client.Call(executor => executor.Ping(new PingRequest())).IsAlive;
                }
            }
            catch
            {
                // Any failure, such as no process listening on the pipe, counts as not alive,
                // which makes Bind start a fresh UI process.
                return false;
            }
        }

        #endregion Privata metoder

        #region IFlowConnectorTaskEditor

        /// <summary>
        /// Lägger in xml i kontrollen.
        /// </summary>
        /// <param name="commandElementOrNull">Xml.</param>
        /// <param name="variableSpace">Flowdata med variabler.</param>
        /// <param name="factoryOrNull">Engine-api-factory.</param>
        public void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull)
        {
            // Handles are read before the progress operation starts; hForm stays 0 when no Form
            // ancestor of the panel is found by the loop.
            var progressForm = new OperationProgressInfoForm { Icon = Form.ActiveForm?.Icon };
            var hostHandle = Control.Handle.ToInt64();
            var formHandle = this.Control.Parent;
            while (formHandle != null && !(formHandle is Form))
            {
                formHandle = formHandle.Parent;
            }
            var hForm = formHandle?.Handle.ToInt64() ?? 0;

            progressForm.Run(() =>
            {
                progressForm.AutoIncreaseProgress(100, 300);
                // Fresh random pipe names per Bind; uiPipeName is replaced by the stored one when
                // an existing UI process answers.
                var uiPipeName = "p" + Guid.NewGuid().ToString("N");
                var myPipeName = "p" + Guid.NewGuid().ToString("N");
                IUIHostService myService = new CSUIService(this, this.metadataServiceFunc, connectorServiceId);
                // The callback host is opened before any UI process is started or contacted, so
                // the address sent in Initialize is already listening.
                this.StartServiceHost(myService, myPipeName);

                if (RunningUIServices.ContainsKey(connectorServiceId))
                {
                    // A stale entry whose process no longer answers is overwritten with the new
                    // pipe name instead of being added again.
                    if (PingPipeService(RunningUIServices[connectorServiceId]))
                    {
                        uiPipeName = RunningUIServices[connectorServiceId];
                    }
                    else
                    {
                        progressForm.AddLog(OperationProgressSourceLevels.Information, "Starting connector UI");
                        this.StartupConnectorUIProcess(uiPipeName);
                        RunningUIServices[connectorServiceId] = uiPipeName;
                    }
                }
                else
                {
                    progressForm.AddLog(OperationProgressSourceLevels.Information, "Starting connector UI");
                    this.StartupConnectorUIProcess(uiPipeName);
                    RunningUIServices.Add(connectorServiceId, uiPipeName);
                }

                progressForm.AddLog(OperationProgressSourceLevels.Information, "Initializing connector UI");
                // Only the TaskConfig of the parsed command element is forwarded; a null element
                // or parse result sends an empty config.
                var initResponse = this.SendInitializeRequest(ConnectorServiceTask.ParseTask(commandElementOrNull, true)?.TaskConfig ?? string.Empty, variableSpace, uiPipeName, myPipeName,
                    hostHandle, hForm);
                this.IsAcceptable = initResponse.IsAcceptable;
                this.IsTrigger = initResponse.IsTrigger;
                this.IsReversible = initResponse.IsReversible;

                // Sends the current panel size once after initialization, since earlier size
                // changes may have fired before uiService existed.
                this.uiService?.Call(service => service.HostingEnvironmentChange(new HostingEnvironmentChangeRequest { HostSizeChanged = true, HostHeight = Control.Height, HostWidth = Control.Width }));
                return null;
            }, null, o => false, true, true);
        }

        private void StartServiceHost(IUIHostService hostService, string hostPipeName)
        {
            // The service instance is passed directly, so every call from the UI process reaches
            // this one CSUIService, which holds a reference to this editor.
            this.serviceHost = new ServiceHost(hostService, new Uri("net.pipe://localhost/" + hostPipeName));
            // 1024 * 1024 * 20 is 20,971,520 bytes, matching the message limit of the client in
            // SendInitializeRequest.
            this.serviceHost.AddServiceEndpoint(typeof(IUIHostService), new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = 1024 * 1024 * 20,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            }, myServiceAddress);
            this.serviceHost.Open();
        }

        private void StartupConnectorUIProcess(string uiPipeName)
        {
            // A separate raw pipe used only as a start-up signal: the UI process is expected to
            // connect to it once it is ready.
            var uiHostPipeName = "p" + Guid.NewGuid().ToString("N");
            // The executable lives under a version-specific folder, e.g. version 3 gives
            // TaskConfigUI_3\<FileName>, resolved to an absolute path by storage.
            var uiTaskUiFolder = $"TaskConfigUI_{this.connectorTaskUI.Version}";
            var uiFileName = System.IO.Path.Combine(uiTaskUiFolder, this.connectorTaskUI.FileName);

            var i = new ProcessStartInfo(storage.GetAbsolutPath(uiFileName))
            {
                UseShellExecute = false,
                Arguments = CaaSUiServiceAddress + " " + uiHostPipeName + " " + uiPipeName,
                RedirectStandardInput = true,
                WorkingDirectory = storage.GetAbsolutPath(uiTaskUiFolder) + "\\",
            };

            this.uiProcess = Process.Start(i);

            try
            {
                using (var pipeServer = new System.IO.Pipes.NamedPipeServerStream(uiHostPipeName, System.IO.Pipes.PipeDirection.InOut))
                {
                    var cts = new CancellationTokenSource(10000);
                    // Blocks up to 10 seconds for the UI process to connect; the token cancelling
                    // first surfaces as OperationCanceledException.
                    pipeServer.WaitForConnectionAsync(cts.Token).Wait(cts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                // A timeout becomes a start failure, which escapes Bind's progress operation;
                // other errors while waiting are swallowed and Bind goes on to Initialize.
                throw new Exception("Failed to start connector configuration UI");
            }
            catch
            {
                // ignored
            }
        }

        private InitializeResponse SendInitializeRequest(string taskConfig, IVariableSpace variableSpace, string uiPipeName, string myPipeName, long hostHandle, long formHandle)
        {
            var cf = new ChannelFactoryBuilder();
            this.uiService = new WcfClient<IConnectorTaskConfigurationUIService>(cf, new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = 1024 * 1024 * 20,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max
            }, "net.pipe://localhost/" + uiPipeName + "/caasuiservice");

            // Converts every variable of the flow, recursing into records and tables, so the UI
            // can offer them for mapping.
            var vv = variableSpace.Select(ToWorkflowVariable).ToList();

            var request = new InitializeRequest
            {
                ConnectorId = this.connectorInstance.ConnectorId.Value,
                AvailableVariables = vv.ToArray(),
                EditorSettings = this.connectorTaskUI.Settings,
                TaskConfig = taskConfig ?? string.Empty,
                UIHostServiceAddress = "net.pipe://localhost/" + myPipeName + "/" + myServiceAddress,
                EditorVersion = Version.Parse(this.connectorTaskUI.EditorVersion),
                EditorAssemblyName = this.connectorTaskUI.EditorAssemblyName,
                EditorAssemblyVersion = Version.Parse(this.connectorTaskUI.EditorAssemblyVersion),
                EditorName = this.connectorTaskUI.EditorName,
                HostUIHandle = hostHandle,
                HostFormHandle = formHandle,
            };
            return this.uiService.Call(service => service.Initialize(request));
        }

        /// <summary>
        /// Recursive mapping: a record or table becomes a node whose children are its members
        /// converted the same way; any other type throws.
        /// </summary>
        public Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable ToWorkflowVariable(ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable vv)
        {
            switch (vv.Type)
            {
                case ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Simple:
                    return new SimpleWorkflowVariable { Name = vv.Name };
                case ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Record:
                    return new RecordWorkflowVariable { Name = vv.Name, Children = vv.AsRecord().ComplexContents.Members.Values.Select(ToWorkflowVariable).ToList() };
                case ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Table:
                    return new TableWorkflowVariable { Name = vv.Name, Children = vv.AsTable().ComplexContents.Members.Values.Select(ToWorkflowVariable).ToList() };
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Xml som innehåller konfigurationen.
        /// </summary>
        public IEnumerable<XElement> CommandElementContents
        {
            get
            {
                // Export is requested only when no task is cached, so after OnClosing the cached
                // task is returned without contacting the UI process.
                if (this.task == null)
                {
                    // Being an iterator, this call happens only when the sequence is enumerated,
                    // not when the property is read.
                    var export = this.uiService.Call(service => service.Export(new ExportRequest()));
                    // IsReversible comes from the Initialize response; the other fields come from
                    // the UI process's export.
                    this.task = new ConnectorServiceTask { TaskConfig = export.TaskConfig, VariableMappings = export.VariableMappings, Issues = export.Issues, OutputVariable = export.OutputVariable, SearchBasis = export.SearchBasis, IsReversible = this.IsReversible };
                }

                yield return this.task.ToXml();
            }
        }

        /// <summary>
        /// Sant om kommandot går att spola tillbaka.
        /// </summary>
        public bool IsReversible { get; private set; }

        /// <summary>
        /// Sant om kommandot är ett trigger-kommando.
        /// </summary>
        public bool IsTrigger { get; private set; }
        /// <summary>
        /// Avgör om ngt kan ändras i editorn.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Windows.Forms-kontrollen för editorn. Den kan instansieras i BL för att på så vis undvika BL med Forms.
        /// </summary>
        public Control Control { get; private set; }

        /// <summary>
        /// Sant om alla värden som krävds är ifyllda.
        /// </summary>
        public bool IsAcceptable { get; private set; }

        private void SendIt()
        {
            try
            {
                // Control.Height and Width are read from the thread-pool thread here; any failure
                // of the call is swallowed so a lost UI process does not crash the host.
                this.uiService?.Call(service => service.HostingEnvironmentChange(new HostingEnvironmentChangeRequest {HostSizeChanged = true, HostHeight = Control.Height, HostWidth = Control.Width}));
            }
            catch
            {
                // should not happened but to be tolerant if it do
            }
        }

        #endregion IFlowConnectorTaskEditor

        public event EventHandler<EventArgs> AcceptableChanged;

        public FlowConnectorOutputType RootOutputType { get; private set; }

        public event EventHandler<EventArgs> RootOutputTypeChanged;

        public event EventHandler<string> HelpContextChanged;

        /// <summary>
        /// CSUIService is given this editor, and this method applies the state it reports; each
        /// event fires only when its value actually changed.
        /// </summary>
        public void StateChanged(StateChangeRequest request)
        {
            if (request.IsAcceptable != this.IsAcceptable)
            {
                this.IsAcceptable = request.IsAcceptable;
                this.AcceptableChanged?.Invoke(this, EventArgs.Empty);
            }

            if (request.HelpContext != this.helpContext)
            {
                this.helpContext = request.HelpContext;
                this.HelpContextChanged?.Invoke(this, this.helpContext);
            }

            if (this.outputType != request.RootOutputType)
            {
                this.outputType = request.RootOutputType;
                // Translates the shared model's VariableType into the engine's
                // FlowConnectorOutputType one to one; an unknown value throws.
                switch (this.outputType)
                {
                    case VariableType.None: this.RootOutputType = FlowConnectorOutputType.None; break;
                    case VariableType.Simple: this.RootOutputType = FlowConnectorOutputType.Simple; break;
                    case VariableType.Record: this.RootOutputType = FlowConnectorOutputType.Record; break;
                    case VariableType.Table: this.RootOutputType = FlowConnectorOutputType.Table; break;
                    default: throw new ArgumentOutOfRangeException();
                }
                this.RootOutputTypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void OnClosing()
        {
            // The timer is stopped and disposed first so no late resize send overlaps the final
            // export.
            this.sizeChangedTimer.Enabled = false;
            this.sizeChangedTimer.Dispose();
            // Always exports and overwrites any cached task, so CommandElementContents reflects
            // the UI state at closing.
            var export = this.uiService.Call(service => service.Export(new ExportRequest()));
            this.task = new ConnectorServiceTask { TaskConfig = export.TaskConfig, VariableMappings = export.VariableMappings, Issues = export.Issues, OutputVariable = export.OutputVariable, SearchBasis = export.SearchBasis, IsReversible = this.IsReversible };
        }
    }
}
