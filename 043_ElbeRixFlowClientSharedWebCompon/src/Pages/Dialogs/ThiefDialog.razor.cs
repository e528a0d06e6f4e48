/*
 * Shows a MudBlazor dialog with the injected ThiefViewModel's context text and two actions: log
 * out, or take the session back. Both buttons only call into the view model. The dialog closes
 * itself with DialogResult.Ok(true) once the view model raises SessionTakenBack. The handler is
 * subscribed in OnInitializedAsync and removed in Dispose, so the view model stops calling into a
 * discarded component.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels;
using Action = System.Action;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Dialogs
{
    public class ThiefDialog : ComponentBase, IDisposable
    {
        [Inject] private ThiefViewModel viewModel { get; set; }
        /// <summary>
        /// Supplied by MudBlazor's dialog host; OnSessionTakenBack closes the dialog through it.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "DefaultFocus", DefaultFocus.FirstChild);
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(3);
                content.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(5, viewModel.ContextText)));
                content.CloseComponent();
            }));
            builder.AddAttribute(6, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(7);
                actions.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LogOut));
                actions.AddComponentParameter(9, "Variant", Variant.Outlined);
                actions.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, viewModel.LogOutText)));
                actions.CloseComponent();
                actions.AddMarkupContent(12, "\r\n        ");
                actions.OpenComponent<MudButton>(13);
                actions.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, TakeBack));
                actions.AddComponentParameter(15, "Variant", Variant.Filled);
                actions.AddComponentParameter(16, "Color", Color.Primary);
                actions.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, viewModel.TakeBackSessionText)));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            viewModel.SessionTakenBack += OnSessionTakenBack;
            await base.OnInitializedAsync();
        }

        private void LogOut()
        {
            // The dialog does not close here; it closes only if the view model later raises
            // SessionTakenBack.
            viewModel.LogOutSession();
        }

        private void TakeBack()
        {
            // Closing is not done here but waits for the SessionTakenBack event.
            viewModel.TakeBackSession();
        }

        private async void OnSessionTakenBack(object sender, EventArgs e)
        {
            // InvokeAsync runs Close on the component's synchronization context, since the event
            // may be raised from elsewhere.
            await InvokeAsync(() =>
            {
                MudDialog.Close(DialogResult.Ok(true));
            });
        }

        public void Dispose()
        {
            viewModel.SessionTakenBack -= OnSessionTakenBack;
        }
    }
}
