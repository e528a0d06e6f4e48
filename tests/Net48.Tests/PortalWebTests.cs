/*
 * Hosts the Flow web client's services in process on an NServiceKit HTTP listener wired with
 * Autofac. They are pointed at the FlowServer process, which runs over HTTPS with a one-day
 * self-signed certificate that Mono is made to trust. The test writes a two-step workflow: it asks
 * for a name, then greets. It logs in, starts and resumes a job, fills in the input, and moves
 * forward to check the greeting. The appSettings must be rewritten between the server announcing
 * its address and `host.Init()`.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Web;
using Autofac;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.TypeConverters;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Portal.Web.Common;
using ElbeRix.Portal.Web.Common.Ioc;
using NServiceKit.Text;
using NServiceKit.WebHost.Endpoints;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace Net48.Tests;

/// <summary>
/// xUnit runs tests of the same named collection one at a time, never in parallel.
/// </summary>
[Collection("Portal database")]
public class PortalWebTests
{
    /// <summary>
    /// Registers every type of both assemblies, then replaces the context provider, logger and
    /// configuration manager. With Autofac, the registration made last becomes the default.
    /// </summary>
    private sealed class Host() : AppHostHttpListenerBase("Flow web client", typeof(WebExecutionService).Assembly)
    {
        public override void Configure(Funq.Container container)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(WebExecutionService).Assembly, typeof(PortalClientProvider).Assembly).AsSelf().AsImplementedInterfaces();
            builder.RegisterType<ContextProvider>().As<IWebContextProvider>();
            builder.RegisterInstance(new NcLoggerEmpty()).As<INcLogger>();
            builder.RegisterInstance(new ConfigurationManagerEmpty()).As<IConfigurationManager>();
            this.UseAutofac(builder.Build());
        }
    }

    internal sealed class ContextProvider : IWebContextProvider
    {
        /// <summary>
        /// Paths are returned unchanged, so no server path mapping is involved.
        /// </summary>
        public string MapServerPath(HttpContext context, string path) => path;
    }

    private static LocalizedTemplateString Text(string text) => LocalizedTemplateString.FromString("en", text);

    private static string Run(string file, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
        // Standard output is read to its end before `WaitForExit`, so a full pipe cannot stall the
        // child.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [Fact]
    public async Task LogsInAndMovesAUserStepForwardThroughTheWebServices()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-web-" + Guid.NewGuid())).FullName;
        Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {folder}/k.pem -out {folder}/c.pem -days 1 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1");
        // The PKCS#12 file with password "test" is the form passed to Kestrel below.
        Run("openssl", $"pkcs12 -export -out {folder}/s.pfx -inkey {folder}/k.pem -in {folder}/c.pem -passout pass:test");
        // the runtime downloads workflows over https: Mono trusts the stand-in's certificate while the test runs (its user trust folder)
        var trusted = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust",
            Run("openssl", $"x509 -subject_hash -noout -in {folder}/c.pem").Trim() + ".0");
        Directory.CreateDirectory(Path.GetDirectoryName(trusted));
        File.Copy($"{folder}/c.pem", trusted, true);
        // The flow is entry → ask (text input "name") → greet (static text "Hello {name}") → end.
        var workflow = new FlowWorkflow("Greeting", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new TextInputItemTemplate("name", false, false, false, false, true, false, Text("Name"), null, InputKeyboardType.Text, ReloadMergeStrategy.KeepMyChanges));
        var greet = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null, new StaticTextItemTemplate(Text("Hello {name}")));
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(Text("Send"), TemplateString.Empty, greet, true, false));
        greet.Connections.Add(new UserStepConnection(Text("Done"), TemplateString.Empty, new EndStep(workflow, [], Guid.Empty, Guid.Empty, null), true, false));
        var packing = new PackingContext(new JsonDotNetWriter(), FlowEngineTypeConverters.DefaultResolver, FlowEngineCompactTypeFields.TypeFields);
        Directory.CreateDirectory(Path.Combine(folder, "wf"));
        File.WriteAllText(Path.Combine(folder, "wf", workflow.Identity + ".json"), await packing.Writer.WriteManual(workflow, packing));

        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        // The FlowServer is configured for one user, "anna", with password "secret", and serves
        // the workflow written above.
        using var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{root}/stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll\" --urls https://127.0.0.1:0 " +
            $"--Kestrel:Certificates:Default:Path {folder}/s.pfx --Kestrel:Certificates:Default:Password test --Users:0:Login=anna --Users:0:Password=secret --WorkflowFolder {folder}/wf")
            { UseShellExecute = false, RedirectStandardOutput = true });
        var port = new TcpListenerPort();
        try
        {
            using var host = new Host();
            string line;
            // The settings below need the server's address, so the host is only configured once
            // that address is printed.
            while (!(line = await server.StandardOutput.ReadLineAsync()).Contains("Now listening on: "))
            {
            }
            // the web services' settings; the stand-in's address is known only now
            foreach (var settings in new[] { ConfigurationManager.GetSection("appSettings"), System.Web.Configuration.WebConfigurationManager.GetSection("appSettings") }.Cast<NameValueCollection>())
            {
                // A loaded appSettings collection is read-only. Clearing the non-public
                // `IsReadOnly` flag lets both configuration managers' copies be changed.
                typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
                settings["flowServerAddress"] = line.Substring(line.IndexOf("https", StringComparison.Ordinal)).Trim() + "/";
                settings["persistentStorageEnabled"] = "false";
            }
            // `Init` and `Start` come after the settings are written.
            host.Init();
            host.Start($"http://127.0.0.1:{port.Number}/");
            using var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port.Number}/") };
            client.DefaultRequestHeaders.Add("DEVICE_ID", "browser-1");
            client.DefaultRequestHeaders.Add("Language", "en");
            client.DefaultRequestHeaders.Add("User", "anna");

            async Task<T> Send<T>(HttpMethod method, string path, HttpContent content = null)
            {
                var response = await client.SendAsync(new HttpRequestMessage(method, path) { Content = content });
                var text = await response.Content.ReadAsStringAsync();
                Assert.True(response.IsSuccessStatusCode, text);
                return text.FromJson<T>();
            }

            var session = await Send<WebSharedSessionDto>(HttpMethod.Post, "login",
                new StringContent(new LoginRequest { UserName = "anna", Password = "secret", Language = "en" }.ToJson(), System.Text.Encoding.UTF8, "application/json"));
            client.DefaultRequestHeaders.Add("SESSION_KEY", session.SessionKey);
            client.DefaultRequestHeaders.Add("SITTING_KEY", session.SittingKey);
            // Starting returns the job identity; resuming that job gives its active step.
            var job = await Send<WebExecutionStart>(HttpMethod.Get, $"start/{workflow.Identity}");
            var step = (WebUserStep)(await Send<WebExecutionState>(HttpMethod.Get, $"resume/{job.JobIdentity}")).ActiveStep;
            var controls = step.Rows.SelectMany(r => r.Controls).ToList();
            Assert.Equal("Name", Assert.IsType<TextInputControl>(Assert.Single(controls)).Prompt);
            ((TextInputControl)controls[0]).Value = "Ada";
            var completed = new MoveForwardRequest { JobIdentity = job.JobIdentity, WebCompletedExecution = new WebCompletedUserStep { Identifier = step.Identifier, Controls = controls } };
            // The completed step goes to `moveForward` as JSON in the form field "model".
            var next = await Send<WebExecutionState>(HttpMethod.Post, "moveForward", new FormUrlEncodedContent([new KeyValuePair<string, string>("model", completed.ToJson())]));

            var greeting = ((WebUserStep)next.ActiveStep).Rows.SelectMany(r => r.Controls).Single();
            // "{name}" is filled with the value entered above.
            Assert.Equal("Hello Ada", Assert.IsType<StaticTextControl>(greeting).Value);
        }
        finally
        {
            // This runs even if an assertion fails, so the server is stopped and the trusted
            // certificate file removed.
            server.Kill();
            File.Delete(trusted);
        }
    }

    /// <summary>
    /// Asks the system for a free loopback port, then releases it for the host.
    /// </summary>
    private sealed class TcpListenerPort
    {
        public TcpListenerPort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Number = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
        }

        public int Number { get; }
    }
}
