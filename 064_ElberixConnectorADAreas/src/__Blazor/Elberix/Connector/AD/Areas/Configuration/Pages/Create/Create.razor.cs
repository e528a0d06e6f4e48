/*
 * Type inference helper for the configuration Create page. CreateSfSwitch_0 lets the page render a
 * Syncfusion SfSwitch whose TChecked type is taken from the arguments instead of being written
 * out. It opens the component at the given sequence number, adds the Checked value, its change
 * callback and the expression naming the bound member, then closes the component.
 */
#pragma warning disable 1591

namespace __Blazor.Elberix.Connector.AD.Areas.Configuration.Pages.Create
{
    #line hidden
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Components;
#nullable restore
#line 1 "C:\Development\DemandConnector\AD.Connector\AD.Connector\Areas\Configuration\Pages\Create.razor"
using Elberix.Connector.Service.Core.Models;

#line default
#line hidden
#nullable disable
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.AspNetCore.Components.Razor.RazorCodeGenerator", "8.0.10.3")]
    internal static partial class TypeInference
    {
        public static void CreateSfSwitch_0<TChecked>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TChecked __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TChecked> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TChecked>> __arg2)
        {
        // Each parameter carries its own sequence number from the caller, so the render tree can
        // match frames between renders.
        __builder.OpenComponent<global::Syncfusion.Blazor.Buttons.SfSwitch<TChecked>>(seq);
        __builder.AddComponentParameter(__seq0, "Checked", (TChecked)__arg0);
        __builder.AddComponentParameter(__seq1, "CheckedChanged", (global::Microsoft.AspNetCore.Components.EventCallback<TChecked>)__arg1);
        __builder.AddComponentParameter(__seq2, "CheckedExpression", (global::System.Linq.Expressions.Expression<global::System.Func<TChecked>>)__arg2);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
