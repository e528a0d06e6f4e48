// The Flow server side of the browser client (the example host of 043, examples/WebClient.Host):
// the browser calls the server from the host's own address, so the server answers calls from any
// origin (CORS), with the session cookie.
public static class WebClientCors
{
    public static IServiceCollection AddWebClientCors(this IServiceCollection services) =>
        services.AddCors(o => o.AddDefaultPolicy(p => p.SetIsOriginAllowed(_ => true).AllowAnyHeader().AllowAnyMethod().AllowCredentials()));
}
