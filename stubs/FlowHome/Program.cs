// Stand-in for the FlowHome licence service, which this project does not have. It ALWAYS REFUSES:
// whatever the route (the client posts to {flowHomeAddress}/{apiMethod}) and body, it answers
// HTTP 200 with a FlowHomeResponse holding only a FlowHomeFailure, the way the service reports a
// refused licence. It issues no licence, key or signature.
// Start: dotnet run --project stubs/FlowHome -- --urls http://127.0.0.1:5080
using Elberix.FlowHome.Flow.Contract.Communication;
using Elberix.Framework.Serialization.BackwardCompatibility;

FlowHomeStandIn.Create(args).Run();

/// <summary>
/// Builds the stand-in; a test can start it in-process with --urls http://127.0.0.1:0.
/// </summary>
public static class FlowHomeStandIn
{
    public const string REFUSED = "Licence refused by the FlowHome stand-in";

    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        app.Map("/{**apiMethod}", (string apiMethod) => Results.Text(
            BcSerializer.Serialize(new FlowHomeVoidResponse(new FlowHomeFailure($"{REFUSED} ({apiMethod})"))),
            "application/json"));
        return app;
    }
}
