/*
 * Loads a task editor from a plugin assembly, shows it inside another process's window and answers
 * that process's calls over WCF. Initialize loads the editor, opens a named-pipe client back to
 * the caller's UI host service and moves the editor's control into the given window handle. Export
 * reads the configuration out, disposes the client and moves the control back to the host form's
 * resting place. Each call records LastUse, and a one-minute timer pings the UI host and kills
 * this process when the ping fails and no call has come in for more than five minutes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Timers;
using System.Windows.Forms;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime.Attributes;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.Interop.Services;
using Elberix.Connector.WcfClient;
using Elberix.EventAggregator;
using Timer = System.Timers.Timer;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// A single instance context routes every call to this one object, so ctrl, uiService and the
    /// timer state carry over from Initialize to later calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class TaskConfigurationUIService : IConnectorTaskConfigurationUIService
    {
        private readonly HostForm hostForm;
        private ITaskEditor<Control> ctrl;
        private long hostFormHandle;
        /// <summary>
        /// Time of the last incoming call, written by each operation and compared with the current
        /// time by the timer.
        /// </summary>
        internal static DateTime LastUse;
        private IServiceClient<IUIHostService> uiService;
        /// <summary>
        /// True from a successful Initialize until Export moves the control away; while it is true
        /// the timer pings less often.
        /// </summary>
        private bool mostLikelyVisible = false;
        /// <summary>
        /// Ticks still to skip while visible. From 10, the post-decrement test skips ten ticks and
        /// lets the eleventh through, when the counter is -1 and is reset to 10, so pings come
        /// every 11 minutes while visible and every minute otherwise.
        /// </summary>
        private int pingAnywayCounter = 10;
        public TaskConfigurationUIService(HostForm hostForm)
        {
            this.hostForm = hostForm;
            LastUse = DateTime.Now;
            // The timer is enabled at once and fires every 60 000 ms on a pool thread.
            var timer = new Timer
            {
                Interval = TimeSpan.FromMinutes(1).TotalMilliseconds,
                Enabled = true
            };
            timer.Elapsed += TimerOnElapsed;
        }

        /// <summary>
        /// Each failure before the editor exists comes back as HasFailed with a message rather than
        /// a fault.
        /// </summary>
        public InitializeResponse Initialize(InitializeRequest request)
        {
            LastUse = DateTime.Now;


            Assembly asm;
            Type type;
            try
            {
                asm = Assembly.Load(new AssemblyName(request.EditorAssemblyName)
                {
                    Version = request.EditorVersion ?? Version.Parse("1.0.0.0")
                });
            }
            catch (Exception ex)
            {
                return new InitializeResponse
                {
                    HasFailed = true,
                    ErrorMessage = $"Could not load assembly '{request.EditorAssemblyName}'\r\n{ex.Message}"
                };
            }
            type = asm.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<TaskEditorAttribute>()?.EditorName == request.EditorName && (t.GetCustomAttribute<TaskEditorAttribute>()?.Version == request.EditorVersion));
            if (type == null)
            {
                return new InitializeResponse
                {
                    HasFailed = true,
                    ErrorMessage =
                        $"Could not find editor '{request.EditorName}' with version '{request.EditorVersion}' in assembly '{request.EditorAssemblyName}'"
                };
            }
            // A type that does not implement ITaskEditor<Control> gives null and the error below.
            this.ctrl = Activator.CreateInstance(type) as ITaskEditor<Control>;
            if (this.ctrl == null)
            {
                return new InitializeResponse
                {
                    HasFailed = true,
                    ErrorMessage =
                        $"Editor '{request.EditorName}' with version '{request.EditorVersion}' in assembly '{request.EditorAssemblyName}' found, but did not implement interface ITaskEditor"
                };
            }
            // A client left over from an earlier Initialize without Export is disposed first, and
            // errors from that are ignored.
            if (uiService != null)
            {
                try
                {
                    uiService.Dispose();
                    uiService = null;
                }
                catch { }
            }
            var cfb = new ChannelFactoryBuilder(null, new IEndpointBehavior[0], null);
            // 2147483647 is int.MaxValue; with the maximum reader quotas, the binding's default
            // size limits are lifted.
            uiService = new WcfClient<IUIHostService>(cfb, new NetNamedPipeBinding {MaxReceivedMessageSize = 2147483647L, ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max}, request.UIHostServiceAddress);

            var initializeSettings = new InitializeSettings
            {
                ConnectorId = request.ConnectorId,
                OperationInformation = request.TaskConfig,
                AvailableVariables = request.AvailableVariables,
                ServiceClient = uiService,
                EditorSettings = request.EditorSettings,
                HostFormHandle = request.HostFormHandle,
                EventAggregator = new Elberix.EventAggregator.EventAggregator()
            };
            this.hostFormHandle = request.HostFormHandle;
            this.ctrl.Initialize(initializeSettings);

            // The control's window becomes a child of HostUIHandle, and this process's own form is
            // then minimised.
            Reparent(this.ctrl.GetUIImplementation().Handle, new IntPtr(request.HostUIHandle));
            hostForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            mostLikelyVisible = true;


            return new InitializeResponse{ IsAcceptable = ctrl.IsAcceptable, IsReversible = ctrl.IsReversible, IsTrigger = ctrl.IsTrigger};
        }

        /// <summary>
        /// The finally block runs after the response is built, so the editor is read first. The
        /// client is then disposed and the control moved back, even when reading the editor threw.
        /// </summary>
        public ExportResponse Export(ExportRequest request)
        {
            LastUse = DateTime.Now;
            try
            {
                if (this.ctrl == null)
                {
                    return new ExportResponse {HasFailed = true, ErrorMessage = "No control loaded"};
                }
                // Duplicate variable mappings are removed with Distinct, which uses the mapping
                // type's own equality.
                return new ExportResponse
                {
                    TaskConfig = this.ctrl.Export(),
                    Issues = this.ctrl.GetValidationIssues(),
                    OutputVariable = this.ctrl.GetOutputVariable(),
                    VariableMappings = this.ctrl.GetVariableMappings().Distinct().ToArray(),
                    SearchBasis = this.ctrl.GetSearchBasis()
                };
            }
            finally 
            {
                try
                {
                    uiService.Dispose();
                    uiService = null;

                }
                catch { }
                if (this.ctrl != null)
                {
                    Reparent(this.ctrl.GetUIImplementation().Handle, this.hostForm.RestingPlace);
                    mostLikelyVisible = false;
                }
            }

            
        }

        /// <summary>
        /// Accepts any request and only records the call.
        /// </summary>
        public GenericResponse GenericOperation(GenericRequest request)
        {
            LastUse = DateTime.Now;
            return new GenericResponse();
        }

        public PingResponse Ping(PingRequest request)
        {
            LastUse = DateTime.Now;
            return new PingResponse {IsAlive = true};
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Mono has no SetParent: there the control is moved as a Windows Forms control, which
        /// reaches a window of this process only.
        /// </summary>
        private static void Reparent(IntPtr child, IntPtr newParent)
        {
            try
            {
                SetParent(child, newParent);
            }
            catch (EntryPointNotFoundException)
            {
                Control.FromHandle(child).Parent = Control.FromHandle(newParent);
            }
        }

        /// <summary>
        /// Only a size change is acted on; the resize is done with layout suspended, so layout runs
        /// once for both dimensions.
        /// </summary>
        public HostingEnvironmentChangeResponse HostingEnvironmentChange(HostingEnvironmentChangeRequest request)
        {
            LastUse = DateTime.Now;
            if (request.HostSizeChanged)
            {
                var ctrl = this.ctrl?.GetUIImplementation();
                if (ctrl == null)
                {
                    return new HostingEnvironmentChangeResponse
                    {
                        HasFailed = true,
                        ErrorMessage = "No UI loaded"
                    };
                }

                ctrl.SuspendLayout();
                ctrl.Width = request.HostWidth;
                ctrl.Height = request.HostHeight;
                ctrl.ResumeLayout();
            }

            return new HostingEnvironmentChangeResponse();
        }

        /// <summary>
        /// A missing client counts as alive, so after Export the process is not killed until a new
        /// Initialize creates a client.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            if (mostLikelyVisible)
            {
                if (pingAnywayCounter-- > 0)
                {

                    return;
                }
            }

            pingAnywayCounter = 10;
            bool isAlive = true;
            try
            {
                uiService?.Call(service => service.Ping(new PingRequest()));
            }
            catch
            {
                isAlive = false;
            }
            if (!isAlive)
            {
                // A failed ping within five minutes of the last call is tolerated: with the last
                // call three minutes ago this returns, and a later ping decides again.
                if(!((DateTime.Now - LastUse).TotalMinutes > 5))
                {
                    return;
                }

                try
                {
                    uiService.Dispose();
                }
                catch {}
                // Ends the whole process at once, without closing forms.
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }
    }
}
