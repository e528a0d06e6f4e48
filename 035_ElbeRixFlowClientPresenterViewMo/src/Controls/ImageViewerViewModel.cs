/*
 * Holds what an image viewer control displays: the image address, whether that address was judged
 * valid, and its display strings. The constructor enrols the view and starts the presenter's
 * initialize step, and Initialize stores all three values silently.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls;
    using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;

    public class ImageViewerViewModel
        : ControlViewModel
        , IImageViewerView
    {
        public ImageViewerViewModel(IImageViewerPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public string ImageUri { get; private set; }

        public bool ValidUri { get; private set; }

        /// <summary>
        /// This is the only property with a public setter, so the view can switch full-screen
        /// directly. No change notification is raised for it here.
        /// </summary>
        public bool IsFullScreen { get; set; }

        public IImageViewerStrings Strings { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(string uri, bool validUri, IImageViewerStrings strings)
        {
            ImageUri = uri;
            ValidUri = validUri;
            Strings = strings;
        }
    }
}
