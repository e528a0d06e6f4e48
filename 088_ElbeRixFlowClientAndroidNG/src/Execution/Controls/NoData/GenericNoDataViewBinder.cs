/*
 * Pairs a no-data indicator presenter with GenericNoDataView. ResourceId names the
 * control_generic_no_data layout, and Bind passes the stored presenter to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.NoData;

public class GenericNoDataViewBinder : ControlBinder<GenericNoDataView>
{
    private readonly IGenericNoDataIndicatorPresenter _presenter;

    public GenericNoDataViewBinder(IGenericNoDataIndicatorPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_generic_no_data;

    protected override void Bind(GenericNoDataView view) => view.Inject(_presenter);
}
