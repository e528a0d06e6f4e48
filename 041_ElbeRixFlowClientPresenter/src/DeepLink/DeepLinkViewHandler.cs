/*
 * Connects a view's start-up to the deep-link service. OnInitialize wraps Initialize, which
 * registers the launch URI and then tells the view to move on, passing the resulting type.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public class DeepLinkViewHandler : IDeepLinkViewHandler
    {
        private readonly IDeepLinkView _view;
        private readonly IDeepLinkService _service;

        public DeepLinkViewHandler(
            IDeepLinkView view,
            IDeepLinkService service)
        {
            _view = view;
            _service = service;

            OnInitialize = new ActionStartableCommand<Uri>(Initialize);
        }

        public IStartableCommand<Uri> OnInitialize { get; }

        /// <summary>
        /// The view makes its transition even when Register returns None, so an unrecognised or
        /// null URI still leads to the regular activity.
        /// </summary>
        private void Initialize(Uri uri)
        {
            var type = _service.Register(uri);

            _view.TransitionToRegularActivity(type);
        }
    }
}
