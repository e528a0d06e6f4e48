#pragma warning disable 1591

namespace Elberix.Connector.UI.Components
{
    /// <summary>
    /// Empty render tree; the type exists only to carry the namespace for the component files.
    /// </summary>
    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}
#pragma warning restore 1591
