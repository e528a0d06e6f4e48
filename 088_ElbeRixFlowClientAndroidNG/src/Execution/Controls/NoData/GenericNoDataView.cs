using Android.Content;
using Android.Util;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.NoData
{
    /// <remarks>
    /// This control is basically like a 'normal' fragment, but implemented as custom control.
    /// In iOS we have not enough space for this Resource.Id.. so we decided to let this control implemented as simple 
    /// and reusable control. 
    /// If there should be need for more functionality, the formerly used fragment should be reused.
    /// </remarks>
    public class GenericNoDataView : ControlBase, IGenericNoDataIndicatorView
    {
        private IGenericNoDataIndicatorPresenter _presenter;

        public GenericNoDataView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        } 

        public void Inject(IGenericNoDataIndicatorPresenter presenter)
        {
            // The field must be set before initialization starts, because ControlPresenter reads
            // it.
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Sets only the message; null or empty text leaves the view blank.
        /// </summary>
        public void Initialize(string text) => GetView<TextView>(Resource.Id.noContentText).Text = text;

        protected override IControlPresenter ControlPresenter => _presenter;
    }
}
