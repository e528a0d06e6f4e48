/*
 * Plays short notification sounds in the browser when the shared sound service raises OnPlaySound.
 * The render tree emits two hidden audio elements with fixed ids. OnInitialized subscribes to the
 * service. The first completed render imports a JavaScript module, which is later asked to play
 * one of those elements by id. Until that import finishes the module is empty, so any sound
 * request is dropped. DisposeAsync releases the module and unsubscribes, so the component stops
 * reacting once it is removed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;
using ElbeRix.Framework.Util;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Components;

public class AudioComponent : ComponentBase, IAsyncDisposable
{
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    private IViewInjector ViewInjector { get; set; }

    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    private IMaybe<SoundService> _soundService = Actually.No<SoundService>();

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<audio id=\"error-audio\" src=\"./_content/ElbeRix.Flow.Client.SharedWebComponents/error.wav\"></audio>\r\n<audio id=\"toast-audio\" src=\"./_content/ElbeRix.Flow.Client.SharedWebComponents/toast.mp3\"></audio>");
    }

    protected override void OnInitialized()
    {
        _soundService = ViewInjector.GetSoundService().ToMaybe();

        _soundService.IfSome(s => s.OnPlaySound += PlayAudioSource);

        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // The import runs only after the first render, because JS interop is not available
            // before the component has rendered in the browser. It happens once per component
            // instance.
            _module = await Js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/PlaySound.js");
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private void PlayAudioSource(object sender, PlaySoundEventArgs e)
    {
        switch (e.PlaySound)
        {
            case Presenter.Shared.SoundService.Sound.Toast:
                // The id string must match the id of one of the audio elements rendered above.
                _module.IfSome(m => m.InvokeAsync<string>("playAudio", "toast-audio"));
                break;

            case Presenter.Shared.SoundService.Sound.Error:
                _module.IfSome(m => m.InvokeAsync<string>("playAudio", "error-audio"));
                break;
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_module.TryGetValue(out var module))
        {
            await module.DisposeAsync();
            // Resetting to empty means a sound event that arrives during or after disposal finds
            // no module and is ignored.
            _module = Actually.No<IJSObjectReference>();
        }

        _soundService.IfSome(s => s.OnPlaySound -= PlayAudioSource);
    }
}
