/*
 * Shows a category title in a list that is only shown: Inject stores the presenter and starts its
 * OnInitialize, and Initialize sets the title text.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ListPresentation.Category;

/// <summary>
/// A category title of a list that is only shown.
/// </summary>
public class ListPresentationCategoryView : ControlBase, IListPresentationCategoryView
{
    private IListPresentationCategoryPresenter _presenter = null!;

    public ListPresentationCategoryView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IListPresentationCategoryPresenter presenter)
    {
        _presenter = presenter;
        // Started after the field is set, because ControlPresenter returns this field and it is
        // null until Inject runs.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string text) => this.TextView(Resource.Id.listPresentationCategoryText).Text = text;
}
