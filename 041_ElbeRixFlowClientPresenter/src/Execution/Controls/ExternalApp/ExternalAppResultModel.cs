/*
 * Immutable result of an external app run: a success flag, the returned parameters keyed by dotted
 * names, and the id of the control it targets.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public readonly struct ExternalAppResultModel
    {
        public ExternalAppResultModel(bool success, Dictionary<string, string> parameters, Guid controlId)
        {
            Success = success;
            Parameters = parameters;
            ControlId = controlId;
        }

        public bool Success { get; }
        public Dictionary<string, string> Parameters { get; }
        public Guid ControlId { get; }
    }
}
