/*
 * Declares settable state: a flag for whether flow home was already updated, and the last attempt
 * date.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Services.InstallationInfo
{
    public interface IInstallationInfoScheduler
    {
        bool FlowHomeAlreadyUpdated { get; set; }
        DateTime LastHomeUpdateAttemptDate { get; set; }
    }
}
