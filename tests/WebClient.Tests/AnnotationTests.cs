using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

namespace WebClient.Tests;

public class AnnotationTests : BunitContext, IAnnotationQuerist, IAnnotationMutator
{
    private byte[] _saved;

    public Task<Stream> Value() => Task.FromResult<Stream>(new MemoryStream([137, 80, 78, 71]));

    public async Task Save(Stream stream)
    {
        var copy = new MemoryStream();
        await stream.CopyToAsync(copy);
        _saved = copy.ToArray();
    }

    public Task SaveWriter(Func<Stream, ValueTask> func) => throw new NotSupportedException();

    [Fact]
    public void OpensTheImageAndSavesTheAnnotatedCopy()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Syncfusion.Blazor.SyncfusionBlazorServiceCollectionExtensions.AddSyncfusionBlazor(Services);
        var get = JSInterop.SetupModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/ImageEditorModule.js").Setup<string>("get", _ => true);
        var editor = JSInterop.SetupModule("./_content/Syncfusion.Blazor/imageeditor.js");
        editor.Setup<byte[]>("getImageData", _ => true).SetResult([1, 2, 3]);
        var viewModel = new AnnotationViewModel(new AnnotationPresenter(this, this, new Receiver()));

        var page = Render<ImageAnnotation>(p => p.Add(a => a.ViewModel, viewModel).Add(a => a.CloseAction, () => { }));

        // The image's address comes back from the script after the editor has rendered, as in the browser.
        get.SetResult("data:image/png;base64,iVBORw==");
        page.WaitForAssertion(() => Assert.Contains(editor.Invocations, i => i.Identifier == "open" && (string)i.Arguments[1] == "data:image/png;base64,iVBORw=="));
        // The editor renders again once its toolbar has been handed to its script.
        page.WaitForAssertion(() => page.Find("#FlowAnnotationSave").Click());
        page.WaitForAssertion(() => Assert.Equal([1, 2, 3], _saved));
    }
}
