/*
 * Keeps the last stored time in memory only; Get is empty until the first Put, and the value is
 * lost with the instance.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Polling
{
    public class NonPersistentTimeMemory : ITimeMemory
    {
        private IMaybe<DateTime> _memorized = new None<DateTime>();

        public IMaybe<DateTime> Get()
        {
            return _memorized;
        }

        public void Put(DateTime when)
        {
            _memorized = when.ToSome();
        }
    }
}
