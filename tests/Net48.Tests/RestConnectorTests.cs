/*
 * Runs a small HttpListener item service on a free loopback port and drives the REST connector
 * against it. Import turns an OpenAPI 2.0 text into a ConnectorProject, and GetItem serialises
 * that project into a connector configuration, starts a host for it through ConnectorTests and
 * executes getItem with the given id. Other tests check how operations and shared responses are
 * imported, a raw octet-stream POST, and that a 404 answer surfaces as an error. xUnit creates a
 * new instance per test, so each test gets its own listener, closed in Dispose.
 */
using System.Net;
using System.Net.Sockets;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Rest;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.Request;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using NSwag;

namespace Net48.Tests;

/// <summary>The REST connector (049) through the example host, against a small item service on 127.0.0.1.</summary>
public class RestConnectorTests : IDisposable
{
    /// <summary>
    /// One GET operation with an integer path parameter, a 200 response typed by the Item
    /// definition and a 404 response with no schema.
    /// </summary>
    const string OpenApi = """
        {"swagger":"2.0","info":{"title":"Items","version":"1.0"},"produces":["application/json"],
         "paths":{"/items/{id}":{"get":{"operationId":"getItem","parameters":[{"name":"id","in":"path","required":true,"type":"integer"}],
           "responses":{"200":{"description":"The item","schema":{"$ref":"#/definitions/Item"}},"404":{"description":"No such item"}}}}},
         "definitions":{"Item":{"type":"object","properties":{"id":{"type":"integer"},"name":{"type":"string"}}}}}
        """;

    readonly HttpListener service = new();
    readonly string address;

    public RestConnectorTests()
    {
        // Binding a TcpListener to port 0 lets the system pick a free port, which is released
        // again so HttpListener can claim it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        address = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
        free.Stop();
        service.Prefixes.Add(address);
        service.Start();
        // Serves one request at a time on a background task: a POST echoes its body back, and a
        // GET answers 200 with item 7 only for the path /items/7, otherwise 404 with a message.
        Task.Run(async () =>
        {
            while (service.IsListening)
            {
                var context = await service.GetContextAsync();
                if (context.Request.HttpMethod == "POST")
                {
                    context.Request.InputStream.CopyTo(context.Response.OutputStream);
                    context.Response.Close();
                    continue;
                }
                var found = context.Request.Url.AbsolutePath == "/items/7";
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.ContentType = "application/json";
                // Disposing the writer flushes the body and closes the output stream, which
                // completes the response.
                using (var writer = new StreamWriter(context.Response.OutputStream))
                    writer.Write(found ? """{"id":7,"name":"item 7"}""" : """{"message":"no such item"}""");
            }
        });
    }

    public void Dispose() => service.Close();

    /// <summary>The designer's OpenAPI import (DefineOperations): models, parameters, outputs, security schemes, then operations.</summary>
    static ConnectorProject Import(string openApi = OpenApi)
    {
        var doc = OpenApiDocument.FromJsonAsync(openApi).Result;
        var models = doc.Definitions.Select(m => new ResolvedModelAndSchema { Model = Model.GetUnresolvedModel(m.Key), Schema = m.Value }).ToList();
        // Also sets the static CurrentProject, so anything reading the current project during the
        // import steps sees this one.
        var project = ConnectorProject.CurrentProject = new ConnectorProject();
        project.ImportModelsFromOpenApi(models);
        project.ImportParametersFromOpenApi(doc, models, null);
        project.ImportOutputsFromOpenApi(doc, models, null);
        project.ImportSecuritySchemesFromOpenApi(doc, null);
        project.ImportOperationsFromOpenApi(doc, models, null);
        project.BasePath = doc.BasePath;
        return project;
    }

    Task<Trinket> GetItem(decimal id)
    {
        var instance = "rest" + Guid.NewGuid().ToString("N");
        // The project travels base64-encoded in the RestProject setting, and BaseUrl points at
        // this instance's listener.
        var host = ConnectorTests.HostOf(new FlowConnectorConfiguration("Items", instance, typeof(RestConnector).Assembly.FullName, typeof(RestConnector).FullName,
            new Version(1, 0), new Dictionary<string, string> { ["RestProject"] = Import().ToBase64String(), ["BaseUrl"] = address, ["Version"] = "1.0.0.0" }));
        // The resource template {id} is filled from the id input, passed as a NumericTrinket; id 7
        // gets 200 from the service, any other id gets 404.
        return host.Execute(ConnectorTests.TaskFor(host[instance], instance, "getItem", "{id}"), new Dictionary<string, Trinket> { ["id"] = NumericTrinket.Create(id) });
    }

    [Fact]
    public void OpenApiDocumentIsImportedIntoOperations()
    {
        var operation = Import().Operations.Single();
        Assert.Equal(("getItem", "GET", "/items/{id}", "id"), (operation.Id, operation.HttpMethod, operation.Resource, operation.Input.PathParameters.Single().Name));
        Assert.Equal("Item", operation.Output.OutputParameters.Single(o => o.HttpStatusCode == 200).Model.Name);
    }

    [Fact]
    public void AResponseWithoutASchemaIsNotTakenForASharedOneWithoutASchema()
    {
        // Adds a shared Unauthorized response without a schema; the operation must still hold
        // exactly its own 200 and 404 outputs, so its schema-less 404 is not matched to the shared
        // one.
        var operation = Import(OpenApi.Replace("\"definitions\"", "\"responses\":{\"Unauthorized\":{\"description\":\"Log in first\"}},\"definitions\"")).Operations.Single();
        Assert.Equal(new[] { 200, 404 }, operation.Output.OutputParameters.Select(o => o.HttpStatusCode));
    }

    [Fact]
    public void ASharedResponseImportedAgainIsSkippedOrGivenAnotherKey()
    {
        static OpenApiDocument Doc(string description) => OpenApiDocument.FromJsonAsync(
            $$"""{"swagger":"2.0","info":{"title":"Items","version":"1.0"},"paths":{},"responses":{"NotFound":{"description":"{{description}}"} } }""").Result;
        var project = new ConnectorProject();
        // The first import adds NotFound, the identical second is skipped, and Gone, same key but
        // another description, is stored as NotFound0.
        foreach (var description in new[] { "No such item", "No such item", "Gone" })
            project.ImportOutputsFromOpenApi(Doc(description), new List<ResolvedModelAndSchema>(), new Progress());
        Assert.Equal(new[] { "NotFound", "NotFound0" }, project.Outputs.Keys);
    }

    /// <summary>The designer's progress dialog, without a dialog.</summary>
    class Progress : IOperationProgressInfo
    {
        public string HeaderMessage { get; set; }
        public int MaximumProgess { get; set; }
        public bool IsCancelOperationSupported { get; set; }
        public bool IsOperationCanceled => false;
        public bool HasOperationFailed { get; set; }
        public void AutoIncreaseProgress(int max, int interval, int step, bool reset = false) { }
        public void IncreaseProgress(int increment) { }
        public void IncreaseProgressToMax() { }
        public void AddLog(OperationProgressSourceLevels level, string log) { }
        public void Run(Func<object> run, Action<object> callback, Predicate<Exception> external = null, bool clearLog = true, bool closeWhenDone = true) { }
        public void RunTask(Func<Task<object>> run, Action<object> callback, Predicate<Exception> external = null, bool clearLog = true, bool closeWhenDone = true) { }
        public void ResetStatus() { }
    }

    [Fact]
    public async Task RestCallReturnsTheServicesAnswer()
    {
        // The output record holds HttpStatusCode and one nested record with the item's fields;
        // Single fails if there is not exactly one.
        var output = (RecordTrinket)await GetItem(7);
        var item = output.Values.OfType<RecordTrinket>().Single();
        Assert.Equal((200m, "item 7"), (((NumericTrinket)output["HttpStatusCode"]).DecimalValue, item["name"].ToNativeType()));
    }

    [Fact]
    public void AnOctetStreamPostSendsATextPayload()
    {
        // Calls RestApi directly, without a host; the listener echoes any POST body, so the answer
        // must be the text sent.
        var api = new RestApi(new RestConnectorConfiguration { BaseUrl = address, AuthenticationConfiguration = new RestConnectorAuthenticationConfiguration() }, null);
        var response = api.Post(new RestRequest { Url = "upload", ContentType = "application/octet-stream" }, "some text");
        Assert.Equal("some text", response.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public async Task RestTaskWithABadParameterReportsItsError()
    {
        // Id 8 makes the service answer 404; ToString includes inner exceptions, so the status may
        // sit anywhere in the chain.
        var error = await Assert.ThrowsAnyAsync<Exception>(() => GetItem(8));
        Assert.Contains("404", error.ToString());
    }
}
