using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Row;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ImageSelection.Row
{
    /// <summary>
    /// Binds an image selection row, passing the presenter to the view, which loads its images
    /// itself.
    /// </summary>
    internal class ImageSelectionRowBinder : ControlBinder<ImageSelectionRowView>
    {
        private readonly IImageSelectionRowPresenter _presenter;

        public ImageSelectionRowBinder(IImageSelectionRowPresenter presenter) : base(presenter)
        {
            _presenter = presenter;
        }

        public override int ResourceId => Resource.Layout.Item_Control_ImageSelection_Row;
        protected override void Bind(ImageSelectionRowView view) => view.Inject(_presenter);
    }
}
