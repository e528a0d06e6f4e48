/*
 * Gives the optional execution id of a linked workflow, or None when there is none.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface ILinkedWorkflowQuerist
    {
        IMaybe<Guid> ExecutionId();
    }
}
