#pragma warning disable 1591

namespace __Blazor.Elberix.Connector.Database.Db2.Areas.Configuration.Pages.Create
{
    #line default

    internal static class TypeInference
    {
        public static void CreateRadzenTemplateForm_0<TItem>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TItem __arg0, int __seq1, Microsoft.AspNetCore.Components.EventCallback<TItem> __arg1, int __seq2, Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext> __arg2)
        {
            __builder.OpenComponent<global::Radzen.Blazor.RadzenTemplateForm<TItem>>(seq);
            __builder.AddComponentParameter(__seq0, "Data", __arg0);
            __builder.AddComponentParameter(__seq1, "Submit", __arg1);
            __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
