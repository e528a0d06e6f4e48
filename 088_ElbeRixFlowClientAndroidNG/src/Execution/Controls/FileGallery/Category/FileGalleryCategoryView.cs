/*
 * Shows a file category header whose tap folds it in or out. A tap sends the presenter the
 * opposite of the state last given to UpdateCollapsed. UpdateCollapsed, first called by
 * Initialize, stores that state and turns the icon to match.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.FileGallery.Category;

/// <summary>
/// A category of files; a tap folds it in or out.
/// </summary>
public class FileGalleryCategoryView : ControlBase, IFileGalleryCategoryView
{
    private IFileGalleryCategoryPresenter _presenter = null!;

    public FileGalleryCategoryView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IFileGalleryCategoryPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Read by the tap handler: while this is true, a tap sends false, which asks to unfold.
    /// </summary>
    private bool _collapsed;

    public void Initialize(string title, bool collapsed)
    {
        this.TextView(Resource.Id.fileGalleryCategoryTitle).Text = title;
        // The tap does not change _collapsed itself, so the state shown stays as it is until
        // UpdateCollapsed is called.
        this.LinearLayout(Resource.Id.fileGalleryCategoryHeader).SetOnClickListener(new ActionClickListener(() => _presenter.OnGroupClick.Start(!_collapsed)));
        UpdateCollapsed(collapsed);
    }

    public void UpdateCollapsed(bool collapsed)
    {
        _collapsed = collapsed;
        // The icon sits at 0 degrees when collapsed and is turned upside down, at 180, when
        // expanded.
        this.ImageView(Resource.Id.fileGalleryCategoryIcon).Rotation = collapsed ? 0 : 180;
    }
}
