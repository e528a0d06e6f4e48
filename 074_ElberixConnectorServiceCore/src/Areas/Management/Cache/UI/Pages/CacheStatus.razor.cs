/*
 * Renders a page at /areas/management/cache holding a heading and one Radzen button whose click
 * runs NewAllowedValue, which clears the cache of every injected ICanCacheData repository. The
 * component owns a CancellationTokenSource whose token is passed to each clear and which is
 * disposed with the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management.Cache.UI.Pages;

[Route("/areas/management/cache")]
public class CacheStatus : ComponentBase, IDisposable
{
    private readonly CancellationTokenSource _cts = new ();

    [Inject]
    private IEnumerable<ICanCacheData> repositories { get; set; }
    
    async Task NewAllowedValue()
    {
        // Caches are cleared one at a time in enumeration order; if one ClearCache call throws,
        // the repositories after it are left as they were.
        foreach (var repository in repositories)
        {
            await repository.ClearCache(_cts.Token);
        }
    }

    public void Dispose()
    {
        _cts?.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>CacheStatus</h3>\r\n");
        builder.OpenComponent<RadzenButton>(1);
        builder.AddAttribute(2, "ButtonStyle", ButtonStyle.Light);
        builder.AddAttribute(3, "Icon", "add");
        builder.AddAttribute(4, "Class", "m-1");
        builder.AddAttribute(5, "Text", "Add");
        builder.AddAttribute(6, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, NewAllowedValue));
        builder.CloseComponent();
    }
}
