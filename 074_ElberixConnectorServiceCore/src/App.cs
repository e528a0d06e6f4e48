/*
 * Builds the app's root render tree: a Router wrapped in cascading authentication state, with
 * routes taken from this assembly plus extra assemblies. OnParametersSetAsync collects the extra
 * assemblies before rendering, and BuildRenderTree passes them to the Router. A matched route
 * renders through AuthorizeRouteView in MainLayout. An unmatched one shows a short message in the
 * same layout.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Elberix.Connector.Service.Core.Shared;


namespace Elberix.Connector.Service.Core;

public class App : ComponentBase
{
    private IEnumerable<Assembly>? additionalAssemblies;

    [Inject]
    private IAdditionalUIAssembliesProvider AdditionalUiAssembliesProvider { get; set; }

    protected override Task OnParametersSetAsync()
    {
        // When a separate host program starts this library, the host's entry assembly is added so
        // its routable pages are found. When this assembly is itself the entry assembly, the list
        // starts empty.
        if (Assembly.GetEntryAssembly() != Assembly.GetExecutingAssembly())
            additionalAssemblies = (new List<Assembly>() { Assembly.GetEntryAssembly()! });
        else
            additionalAssemblies = new List<Assembly>();
        
        // Union drops duplicates, so an assembly given both here and by the provider reaches the
        // Router once.
        additionalAssemblies = additionalAssemblies.Union(AdditionalUiAssembliesProvider.AdditionalAssemblies());
        return base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each number passed to these calls is a fixed sequence position. The renderer uses these
        // positions to match tree nodes between renders, so they stay constant and ascending.
        builder.OpenComponent<CascadingAuthenticationState>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(routerBuilder =>
        {
            routerBuilder.OpenComponent<Router>(2);
            routerBuilder.AddComponentParameter(3, "AppAssembly", typeof(Program).Assembly);
            routerBuilder.AddComponentParameter(4, "AdditionalAssemblies", additionalAssemblies);
            routerBuilder.AddAttribute(5, "Found", (RenderFragment<Microsoft.AspNetCore.Components.RouteData>)(routeData => foundBuilder =>
            {
                foundBuilder.OpenComponent<AuthorizeRouteView>(6);
                foundBuilder.AddComponentParameter(7, "RouteData", routeData);
                foundBuilder.AddComponentParameter(8, "DefaultLayout", typeof(MainLayout));
                foundBuilder.CloseComponent();
            }));
            routerBuilder.AddAttribute(9, "NotFound", (RenderFragment)(notFoundBuilder =>
            {
                notFoundBuilder.OpenComponent<LayoutView>(10);
                notFoundBuilder.AddComponentParameter(11, "Layout", typeof(MainLayout));
                notFoundBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.AddMarkupContent(13, "<p>Sorry, there's nothing at this address.</p>");
                }));
                notFoundBuilder.CloseComponent();
            }));
            routerBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
