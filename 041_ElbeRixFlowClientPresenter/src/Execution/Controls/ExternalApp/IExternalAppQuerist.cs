/*
 * Reads an external app control's identity and configuration: a URI per ExternalClient, callback
 * keys and received values, display texts and icon, auto-run and repeat-run flags with the run
 * history, a StringWriter for JSON output and a separate execution Guid.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalAppQuerist
    {
        Guid Id();
        string Prompt();
        string Uri(ExternalClient client);

        IEnumerable<string> ExternalCallbackKeys();
        string LargeText();
        string SmallText();

        bool AutoRun();

        bool AllowMultipleRuns();
        bool HasRunBefore();
        string Icon();

        IDictionary<string, string> ExternalCallbackValues();
        bool HasAnyExternalInputNames();

        System.IO.StringWriter JsonTextWriter();

        Guid ExecutionIdentity();
    }
}
