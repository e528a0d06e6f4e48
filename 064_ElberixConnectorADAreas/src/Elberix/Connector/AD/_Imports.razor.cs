/*
 * Empty Blazor component in the connector's root namespace whose render method adds nothing.
 * Warning 1591 is disabled for the file and restored after it.
 */
#pragma warning disable 1591

namespace Elberix.Connector.AD
{
    #line hidden
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;

    public class _Imports : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}
#pragma warning restore 1591
