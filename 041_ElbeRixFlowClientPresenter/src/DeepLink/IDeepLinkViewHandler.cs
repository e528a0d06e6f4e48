/*
 * Exposes the startable command that DeepLinkViewHandler runs with the launch URI.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public interface IDeepLinkViewHandler
    {
        IStartableCommand<Uri> OnInitialize { get; }
    }
}
