/*
 * Hosts the portlet plug-in services in a self-hosted HTTP app whose services come from one
 * Autofac container, and tests them through HTTP requests and through services resolved from that
 * container. The Portal fixture, made once for the class, starts two helper web servers as dotnet
 * processes and points the appSettings and the cached web configuration at them. It then starts
 * the host on a free loopback port, logs in, and creates a data-source workflow whose id the tests
 * put in their requests. Tests post to plug-in routes, run the migration executor, remap a
 * portlet's workflows, and check document access per group on an in-memory SQLite database. The
 * collection attribute keeps these tests from running in parallel with any others.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web;
using Autofac;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.MigrationEngine.Migration;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Repositories;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.TranslationEngine;
using ElbeRix.Portal.Web.Common;
using ElbeRix.Portal.Web.Common.Ioc;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using Newtonsoft.Json.Linq;
using NServiceKit.Text;
using NServiceKit.WebHost.Endpoints;

namespace Net48.Tests;

/// <summary>
/// The portal's database and web hosts, run alone: the Windows Forms tests' GDI+ calls do not take other threads' drawing
/// (EPPlus measures fonts) at the same time.
/// </summary>
[CollectionDefinition("Portal database", DisableParallelization = true)]
public class PortalDatabase
{
}

/// <summary>
/// The portlet plug-ins' services hosted as the portal hosts them: the portal's and the web client's services
/// in one Autofac container, each plug-in registered through its IPortletPlugin, signed in against the Flow
/// server stand-in, whose data-source workflows hand their input rows back.
/// </summary>
[Collection("Portal database")]
public class PluginTests : IClassFixture<PluginTests.Portal>
{
    /// <summary>
    /// Assembly.Load throws if a plug-in assembly is missing, which fails type initialization for
    /// the whole class; the list feeds both the host's service assemblies and the container
    /// registrations.
    /// </summary>
    internal static readonly Assembly[] Plugins = new[] { "Html", "RecordView", "Table", "GenericDocumentViewer", "GenericTree", "IFrame", "FlowMenu", "ProcessOverview", "DocumentManagement", "NewsViewer", "Filter", "FlowClient" }
        .Select(p => Assembly.Load("ElbeRix.Portal.PortletPlugin." + p)).ToArray();

    /// <summary>
    /// Its constructor must run in order: the helper servers must be listening before their
    /// addresses go into the settings, and the settings must be reread before the host starts and
    /// signs in.
    /// </summary>
    public sealed class Portal : IDisposable
    {
        private readonly List<Process> servers = [];
        public readonly string Documents;
        private readonly Host host;
        public readonly HttpClient Client;
        public readonly Guid Workflow;

        /// <summary>
        /// Static, so tests can begin lifetime scopes on the very container the host resolves from;
        /// it is assigned while host.Init runs Configure, and disposed with the fixture.
        /// </summary>
        public static IContainer Built;

        /// <summary>
        /// The service assemblies given to the base are the plug-ins plus the web client's service
        /// assembly, so the routes of all of them are served.
        /// </summary>
        private sealed class Host() : AppHostHttpListenerBase("Portal", Plugins.Append(typeof(WebExecutionService).Assembly).ToArray())
        {
            public override void Configure(Funq.Container container)
            {
                var builder = new ContainerBuilder();
                // Registers every type of these assemblies as itself and as its interfaces; the
                // registrations that follow come later, so they win for the same service.
                builder.RegisterAssemblyTypes(typeof(WebExecutionService).Assembly, typeof(PortalClientProvider).Assembly,
                    typeof(ServiceMapping).Assembly, typeof(LanguageService).Assembly, typeof(MigrationExecutor).Assembly, typeof(VersionService).Assembly, typeof(DataProviderFactory).Assembly)
                    .AsSelf().AsImplementedInterfaces();
                // Each query executor interface is tied to one implementation, the plain and the
                // paginated one.
                builder.RegisterType<QueryExecutor>().As<IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>>();
                builder.RegisterType<PaginableQueryExecutor>().As<IQueryExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto>>();
                builder.RegisterType<System.Web.Script.Serialization.JavaScriptSerializer>().SingleInstance();
                builder.RegisterType<PortalSession>();
                // One unit of work per lifetime scope, shared by the services resolved in it.
                builder.RegisterType<PortalUnitOfWork>().AsSelf().InstancePerLifetimeScope();
                builder.RegisterType<PortalWebTests.ContextProvider>().As<IWebContextProvider>();
                // An empty logger and an empty configuration manager stand behind the logging and
                // configuration interfaces, so nothing is read from files or written to logs.
                builder.RegisterInstance(new NcLoggerEmpty()).As<INcLogger>();
                builder.RegisterInstance(new ConfigurationManagerEmpty()).As<IConfigurationManager>();
                // Each plug-in's IPortletPlugin registers its own services; the null-conditional
                // call skips a plug-in for which no instance comes back.
                foreach (var plugin in Plugins)
                    ((IPortletPlugin)PortletPluginManager.CreateInstance(plugin))?.Register(builder);
                // Plug-in packages are registered by their interfaces, so
                // IEnumerable<IPluginPackage> resolves every one of them.
                builder.RegisterAssemblyTypes(Plugins).Where(t => typeof(IPluginPackage).IsAssignableFrom(t)).AsImplementedInterfaces();
                // The built container becomes the host's service resolver and is kept in Built.
                this.UseAutofac(Built = builder.Build());
            }
        }

        public Portal()
        {
            // Reading PortalTests.Container runs its initialization before anything here uses the
            // portal's services.
            _ = PortalTests.Container;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder to the folder holding Elberix.slnx, where the helper
            // projects are built; TrimEnd('/') keeps GetDirectoryName from returning the same
            // folder for a path with a trailing slash. If no such folder is found, root becomes
            // null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            // A new documents folder for each fixture, under a Guid, which the storage server
            // serves from.
            Documents = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "portal-documents-" + Guid.NewGuid())).FullName;
            // The storage server starts with one post titled Launch, which the news viewer test
            // reads back.
            var storage = Start(root, "FlowStorageServices", $"--DocumentFolder {Documents} --Posts:0:Title Launch");
            // The Flow server's common secret matches ssoCommonSecret below; its address gets a
            // trailing slash so relative paths such as PortalExecutionCreateServerObject append to
            // it.
            var flow = Start(root, "FlowServer", "--Users:0:Login=anna --Users:0:Password=secret --CommonSecret plugin-tests") + "/";
            // Both the plain and the web configuration managers' appSettings are patched, since
            // different services read from each.
            foreach (var settings in new[] { ConfigurationManager.GetSection("appSettings"), System.Web.Configuration.WebConfigurationManager.GetSection("appSettings") }.Cast<NameValueCollection>())
            {
                // A loaded appSettings collection is read-only; clearing the non-public IsReadOnly
                // flag by reflection lets the fixture overwrite its values.
                typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
                settings["flowServerAddress"] = flow;
                settings["ssoCommonSecret"] = "plugin-tests";
                settings["persistentStorageEnabled"] = "false";
                settings["Elberix.Flow.Storage.Services"] = storage;
            }
            // The cached settings would otherwise keep values read earlier in the process.
            Reread();
            // Port 0 makes the OS pick a free port; the listener is stopped right after, so the
            // host can bind that port itself.
            var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            host = new Host();
            host.Init();
            host.Start(url);
            Client = new HttpClient { BaseAddress = new Uri(url) };
            // a connection a request: Mono's HttpListener now and then answers a reused one wrongly
            Client.DefaultRequestHeaders.ConnectionClose = true;
            Client.DefaultRequestHeaders.Add("DEVICE_ID", "browser-1");
            Client.DefaultRequestHeaders.Add("Language", "en");
            Client.DefaultRequestHeaders.Add("User", "anna");
            // Login returns the session and sitting keys, and every later request of Client
            // carries them as default headers.
            var session = Send<WebSharedSessionDto>("login", new LoginRequest { UserName = "anna", Password = "secret", Language = "en" }).FromJson<WebSharedSessionDto>();
            Client.DefaultRequestHeaders.Add("SESSION_KEY", session.SessionKey);
            Client.DefaultRequestHeaders.Add("SITTING_KEY", session.SittingKey);
            // a data-source workflow on the stand-in: its input rows come back as its output
            var created = (flow + "PortalExecutionCreateServerObject").PostJsonToUrl(new SharedPortalWorkflow { Name = "Rows", OutputVariable = "rows",
                WorkflowTemplate = SharedPortalWorkflowTemplate.DataSource }, r => { r.Headers.Add("SITTING_KEY", session.SittingKey); r.Headers.Add("SECRET_TOKEN", "plugin-tests"); });
            // The new workflow's id is the string in the Result field of the reply.
            Workflow = Guid.Parse((string)JObject.Parse(created)["Result"]);
        }

        /// <summary>
        /// Starts the named helper with dotnet on port 0 and reads its standard output until the
        /// line announcing the listening address, then returns that line from "http" onward; if the
        /// output ends first, ReadLine gives null and the call throws.
        /// </summary>
        private string Start(string root, string name, string arguments)
        {
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{root}/stubs/{name}/bin/Debug/net10.0/{name}.dll\" --urls http://127.0.0.1:0 {arguments}")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Kept so Dispose can kill every helper.
            servers.Add(server);
            string line;
            while (!(line = server.StandardOutput.ReadLine()).Contains("Now listening on: "))
            {
            }
            return line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim();
        }

        /// <summary>
        /// Posts the request as JSON and blocks on the reply; a non-success status fails the test
        /// with the response body as its message.
        /// </summary>
        public string Send<T>(string path, object request)
        {
            var response = Client.PostAsync(path, new StringContent(request.ToJson(), System.Text.Encoding.UTF8, "application/json")).Result;
            var text = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, text);
            return text;
        }

        // the web services read these settings once a process: this stand-in's address is known only now,
        // and the next host of the collection (PortalWebTests) sets its own
        private static void Reread()
        {
            // Puts new Lazy values into the two static fields of CommonWebConfiguration, so the
            // next read takes whatever appSettings hold then.
            foreach (var name in new[] { "flowServerAddress", "ssoCommonSecret" })
                typeof(CommonWebConfiguration).GetField(name, BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new Lazy<string>(() => System.Web.Configuration.WebConfigurationManager.AppSettings[name]));
        }

        /// <summary>
        /// Stops the host, disposes the container and kills the helpers, then rereads the settings
        /// so the next fixture of the collection starts from its own values.
        /// </summary>
        public void Dispose()
        {
            host.Dispose();
            Built.Dispose();
            servers.ForEach(s => s.Kill());
            Reread();
        }
    }

    private readonly Portal portal;

    public PluginTests(Portal portal) => this.portal = portal;

    /// <summary>
    /// Points the request at the fixture's workflow and its rows output, first page of ten, and
    /// puts the column/value pairs in RowFilter; since the workflow hands its input rows back,
    /// those pairs become the one row the plug-in reads.
    /// </summary>
    private T Rows<T>(T request, params (string, string)[] row) where T : PaginableDataSourceExecutionDto
    {
        request.DataSourceType = "Workflow";
        request.WorkflowId = portal.Workflow;
        request.OutputVariable = "rows";
        request.PageNumber = 1;
        request.PageSize = 10;
        request.RowFilter = row.ToDictionary(c => c.Item1, c => c.Item2);
        return request;
    }

    /// <summary>
    /// Adds a tab with a unique internal name, a section in it, a container in that and a portlet
    /// of the given type with one property, each through the portal's services, and returns the id
    /// the portlet service gives back.
    /// </summary>
    private static int AddPortlet(string type, string key, string value)
    {
        var tab = PortalTests.In(s => s.Resolve<IHierarchicalEntityService<TabDto>>().Add(s.Resolve<ElbeRix.Portal.Services.Portal.IPortalService>().GetPortalIdentifier(),
            new TabDto { Code = Guid.NewGuid(), Title = type, InternalName = type + Guid.NewGuid(), FlowRoles = [] }));
        var section = PortalTests.In(s => s.Resolve<IHierarchicalEntityService<SectionDto>>().Add(tab, new SectionDto()));
        var container = PortalTests.In(s => s.Resolve<IHierarchicalEntityService<PortletContainerDto>>().Add(section, new PortletContainerDto { Title = "T", InternalName = "t", Layout = "Row" }));
        return PortalTests.In(s => s.Resolve<IHierarchicalEntityService<PortletDto>>().Add(container, new PortletDto { Title = type, InternalName = type.ToLower(),
            PortletType = type, Properties = [new PortletPropertyDto { PropertyKey = key, PropertyValue = value }] }));
    }

    [Fact]
    public void GenericDocumentViewerServesTheDocumentOfItsRow()
    {
        // The file column holds "Hello" in base64 and the name column greeting.txt; the reply must
        // be text/plain with the decoded text.
        var request = Rows(new ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Requests.DocumentViewerRequest { DataColumnName = "file", FileNameColumn = "name" },
            ("file", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Hello"))), ("name", "greeting.txt"));
        var response = portal.Client.PostAsync("plugins/genericDocumentViewer", new StringContent(request.ToJson(), System.Text.Encoding.UTF8, "application/json")).Result;
        Assert.Equal(("text/plain", "Hello"), (response.Content.Headers.ContentType.MediaType, response.Content.ReadAsStringAsync().Result));
    }

    [Fact]
    public void GenericTreeListsTheChildrenOfANode()
    {
        // Node 2 with parent 1 is the only row, so the children of Id 1 are just that node.
        var request = Rows(new ElbeRix.Portal.PortletPlugin.GenericTree.Requests.GenericTreeRequest { Id = "1", Node = "id", ParentNode = "parent", Title = "title" },
            ("id", "2"), ("parent", "1"), ("title", "Child"));
        var nodes = JArray.Parse(portal.Send<object>("plugins/genericTree", request));
        Assert.Equal("Child", (string)Assert.Single(nodes)["Title"]);
    }

    [Fact]
    public void PluginPackagesInstallTheirPluginsAndCommandsAtStart()
    {
        // Running the migrations installs the plugin records and commands that the plug-in
        // packages provide.
        using (var scope = Portal.Built.BeginLifetimeScope())
            scope.Resolve<IMigrationExecutor>().Execute();
        // Plugins are keyed by code, each with its command codes joined by commas in the
        // repository's order.
        var plugins = PortalTests.In(s => s.Resolve<PortalUnitOfWork>().PluginRepository.Get().ToList()
            .ToDictionary(p => p.Code, p => string.Join(",", p.Commands.Select(c => c.Code))));
        Assert.Equal("onRowSelected,onRefresh", plugins["Iframe"]);
        // Only a subset is checked, since the keys hold more plugins than these.
        Assert.Subset(new HashSet<string>(plugins.Keys), new HashSet<string> { "FlowMenu", "Filter", "FlowClient", "NewsViewer", "DocManTree" });
        Assert.Contains("onFilter", plugins["ProcessOverview"]);
    }

    [Fact]
    public void ProcessOverviewNamesItsWorkflowAndTakesAnImportedOne()
    {
        var old = Guid.NewGuid();
        // The portlet's workFlowDoubleClick property holds, as JSON, a workflow with id old, name
        // Open and root element Order.
        var portletId = AddPortlet("ProcessOverview", "workFlowDoubleClick", new { Id = old.ToString(), Name = "Open", RootElementName = "Order" }.ToJson());
        var imported = new ElbeRix.Portal.Interfaces.Workflow { Id = Guid.NewGuid(), Name = "Open order" };
        using var scope = Portal.Built.BeginLifetimeScope();
        // Single fails unless exactly one package has the code ProcessOverview.
        var package = scope.Resolve<IEnumerable<IPluginPackage>>().Single(p => p.Code == "ProcessOverview");
        Assert.Equal("Open", package.GetAssociatedWorkflows(portletId)[old].Name);
        package.SetNewWorkflowIds(portletId, new Dictionary<Guid, ElbeRix.Portal.Interfaces.Workflow> { [old] = imported });
        var workflows = package.GetAssociatedWorkflows(portletId);
        Assert.Equal(("Open order", "Order"), (workflows[imported.Id].Name, workflows[imported.Id].RootElementName));
    }

    [Fact]
    public void DocumentInTheStorageServiceIsReadBackThroughTheDocumentManagementEndpoint()
    {
        // Written straight into the storage server's folder; the endpoint fetches it by its file
        // name as Id.
        File.WriteAllText(Path.Combine(portal.Documents, "report.txt"), "Q3 figures");
        var response = portal.Client.PostAsync("plugins/documentManagement", new StringContent(new { Id = "report.txt" }.ToJson(), System.Text.Encoding.UTF8, "application/json")).Result;
        Assert.Equal(("text/plain", "Q3 figures"), (response.Content.Headers.ContentType.MediaType, response.Content.ReadAsStringAsync().Result));
    }

    [Fact]
    public void ADocumentIsGivenOnlyToGroupsThatMaySeeItsFolder()
    {
        // An in-memory SQLite database mapped from the document management entities; the raw
        // setting turns off keyword quoting in generated schema SQL.
        var configuration = Fluently.Configure().Database(SQLiteConfiguration.Standard.ConnectionString("Data Source=:memory:").Driver<Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration.MicrosoftDataSqliteDriver>().Raw("hbm2ddl.keywords", "none"))
            .Mappings(m => m.FluentMappings.AddFromAssemblyOf<DocumentService>()).BuildConfiguration();
        using var session = configuration.BuildSessionFactory().OpenSession();
        // The PortalSession is made without running its constructor and then given the NHibernate
        // session through its Session property.
        var portalSession = (PortalSession)FormatterServices.GetUninitializedObject(typeof(PortalSession));
        typeof(PortalSession).GetProperty("Session").SetValue(portalSession, session);
        var documents = new DocumentUnitOfWork(portalSession);
        // in its transaction, which keeps the in-memory database's connection; SQLite takes no varbinary(max)
        foreach (var sql in configuration.GenerateSchemaCreationScript(new NHibernate.Dialect.SQLiteDialect()))
            session.CreateSQLQuery(sql.Replace("varbinary(max)", "blob")).ExecuteUpdate();
        // Only this group is linked to the Reports node, so a document there is given to it, and
        // any other group gets null.
        var group = Guid.NewGuid();
        var node = new Node { Title = "Reports", HierarchyPath = "1" };
        documents.NodeRepository.Add(node);
        documents.FlowGroupDocManRepository.Add(new FlowGroupDocMan { FlowGroupId = group, NodeId = node.Id });
        var document = new Document { Title = "q3.txt", NodeId = node.Id, MimeType = "text/plain", Content = [1] };
        documents.DocumentRepository.Add(document);
        var service = new DocumentService(documents);
        Assert.Same(document, service.GetDocument(document.Id, [group]));
        Assert.Null(service.GetDocument(document.Id, [Guid.NewGuid()]));
    }

    [Fact]
    public void NewsViewerShowsAPostWithACommentAddedToIt()
    {
        // Adds a comment to post 1, the Launch post the storage server was started with.
        portal.Send<object>("plugins/action/comment", new { PostId = 1, Text = "Well done" });
        // The comment must show under that post with the name of the signed-in user.
        var post = JArray.Parse(portal.Client.GetStringAsync("plugins/getNewsViewer/1").Result).Single();
        Assert.Equal(("Launch", "anna", "Well done"), ((string)post["Title"], (string)post["Comments"][0]["UserName"], (string)post["Comments"][0]["Text"]));
    }
}
