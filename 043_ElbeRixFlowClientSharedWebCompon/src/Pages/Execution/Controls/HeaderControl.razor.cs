/*
 * Renders the header view model's Text as an h6 MudText and limits re-rendering. The flag is
 * cleared after each completed render, and only ViewModelChanged sets it again, so re-renders from
 * the parent leave this header untouched until its model changes.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls
{
    public class Header : BaseControl<HeaderViewModel>
    {
        private bool _shouldRender = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (TryGetViewModel(out HeaderViewModel model))
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Typo", Typo.h6);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(3, model.Text)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Blazor always performs the first render whatever this returns; later renders happen only
        /// while the flag is true.
        /// </summary>
        protected override bool ShouldRender()
        {
            return _shouldRender;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            _shouldRender = false;
            await base.OnAfterRenderAsync(firstRender);
        }

        protected override void ViewModelChanged(HeaderViewModel model)
        {
            _shouldRender = true;
        }
    }
}
