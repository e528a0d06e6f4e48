/*
 * Shows an "add file" button for a file gallery and passes the user's choices to a presenter.
 * Inject stores the presenter and starts its initialize step. Initialize caches the strings,
 * builds the resize labels, wires the click handler and sets the busy state. A click opens a
 * dialog offering camera or library, and each option calls the presenter. PromptSizeDecision shows
 * the resize labels and turns the picked index into a FileSizeMode through GetSize. AddNewFile and
 * PromptSizeDecision read _strings and _sizes, so Initialize must run before either of them.
 */
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Util;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Button;

public class FileGalleryButtonView : ControlBase, IFileGalleryButtonView
{
    private IFileGalleryButtonPresenter _presenter;
    private IFileGalleryStrings _strings;
    private bool _canUseCamera;
    /// <summary>
    /// Resize labels in the index order GetSize maps: 0 small, 1 medium, 2 large, 3 actual size.
    /// </summary>
    private string[] _sizes;
    public FileGalleryButtonView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IFileGalleryButtonPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(IFileGalleryStrings strings, bool canUseCamera, bool hasFiles, bool busy, bool allowAddMany, IReadOnlyList<string> fileTypes)
    {
        _strings = strings;
        // The order must match the GetSize switch, because reordering these labels changes which
        // FileSizeMode each label returns.
        _sizes =
        [
            _strings.ResizeSmall,
            _strings.ResizeMedium,
            _strings.ResizeLarge,
            _strings.ResizeActualSize
        ];
        _canUseCamera = canUseCamera;
        // The button is disabled while busy, and UpdateProcess later toggles the same flag.
        NewFileButton.Enabled = !busy;
            
        NewFileButton.SetOnClickListener(new ActionClickListener(AddNewFile));
        NewFileButton.Text = strings.AddFile;

        SetExtraButtonSpacing(hasFiles);
    }

    private void AddNewFile()
    {
        var viewer = new DialogViewer(Context as AndroidX.AppCompat.App.AppCompatActivity);
        viewer.ShowQuestionDialog(
            _strings.ChooseTitle,
            _strings.ChooseMessage,
            true,
            _canUseCamera ? _strings.Camera : string.Empty,
            _strings.Library,
            RequestCameraFileAdd,
            RequestFileSelectorFileAdd
            );
        return;

        void RequestCameraFileAdd() => _presenter.OnRequestCamera.Run();
        void RequestFileSelectorFileAdd() => _presenter.OnRequestFileSelector.Run();
    }

    public void PromptSizeDecision(Action<FileSizeMode> mode)
    {
        var viewer = new DialogViewer(Context as AndroidX.AppCompat.App.AppCompatActivity);
        viewer.ShowItemQuestionDialog(_strings.ResizeTitle, true, _sizes, ClickedReponse);
        return;

        // The dialog reports the index of the item picked; for example, picking the third label
        // (index 2) calls mode with FileSizeMode.Large.
        void ClickedReponse(int selected) => mode(GetSize(selected));
    }

    private static FileSizeMode GetSize(int whichClicked)
    {
        return whichClicked switch
        {
            0 => FileSizeMode.Small,
            1 => FileSizeMode.Medium,
            2 => FileSizeMode.Large,
            3 => FileSizeMode.Original,
            _ => throw new SwitchExpressionException(whichClicked)
        };
    }

    public void UpdateProcess(bool busy)
    {
        NewFileButton.Enabled = !busy;
    }

    private void SetExtraButtonSpacing(bool extraSpacing)
    {
        ((global::Android.Views.ViewGroup.MarginLayoutParams)NewFileButton.LayoutParameters!).TopMargin = extraSpacing ? this.DpToPx(4) : 0;
    }

    /// <summary>
    /// The button is looked up by resource id on every access; it is not cached.
    /// </summary>
    private MaterialButton NewFileButton => this.MaterialButton(Resource.Id.NewFileButton);
}
