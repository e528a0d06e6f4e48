#pragma warning disable 1591

namespace Elberix.Connector.Database.Db2
{
    #line default
    #line hidden
#nullable disable
#nullable restore
#nullable disable
    using Microsoft.AspNetCore.Components;
#nullable restore
#line default
#line hidden
#nullable disable
    using Microsoft.AspNetCore.Components.Forms;
#nullable restore
#line default
#line hidden
#nullable disable
    using Microsoft.AspNetCore.Components.Routing;
#nullable restore
#line default
#line hidden
#nullable disable
    using Microsoft.AspNetCore.Components.Web;
#nullable restore
#line default
#line hidden
#nullable disable
    using Microsoft.JSInterop;
#nullable restore
#line default
#line hidden
#nullable disable
    using Elberix.Connector.Service.Core.Areas.Configuration.Components;
#line default
#line hidden
#nullable restore
    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
        #pragma warning restore 1998
    }
}
#pragma warning restore 1591
