/*
 * Handles external app launches and their results: LaunchExternalApp takes two Guids and a
 * callback resolving the URI for an ExternalClient, DeepLinkResult takes a success flag, returned
 * parameters and an IMaybe of a user step presenter, and SaveJson takes a StringWriter.
 */
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalHandlingService
    {
        void DeepLinkResult(bool result, Dictionary<string, string> @params, IMaybe<IUserStepPresenter> presenter);
        void LaunchExternalApp(Guid id, Guid identity, Func<ExternalClient, string> resolveUri);
        void SaveJson(StringWriter jsonWriter);
    }
}
