/*
 * Row renders one table row element. The element gets the mud-table-row class plus any Class set
 * on the component, then Style, then the user attributes, with ChildContent inside it.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Components.CustomDataGrid
{
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor.Utilities;

    public class Row : CustomMudComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected string Classname =>
            new CssBuilder("mud-table-row")
                .AddClass(Class)
                .Build();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "tr");
            __builder.AddAttribute(1, "class", this.Classname);
            __builder.AddAttribute(2, "style", this.Style);
            // Blazor applies attributes in order and the last one wins. A class or style entry in
            // UserAttributes therefore replaces the values set above. The cast throws if
            // UserAttributes is not a Dictionary.
            __builder.AddMultipleAttributes(3, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, object>>>((global::System.Collections.Generic.Dictionary<string, object>)this.UserAttributes));
            __builder.AddContent(4, ChildContent);
            __builder.CloseElement();
        }
    }
}
