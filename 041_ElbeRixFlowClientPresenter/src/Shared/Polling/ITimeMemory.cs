/*
 * Stores a point in time and returns a stored time, or nothing when none exists.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Polling
{
    public interface ITimeMemory
    {
        void Put(DateTime when);
        IMaybe<DateTime> Get();
    }
}
