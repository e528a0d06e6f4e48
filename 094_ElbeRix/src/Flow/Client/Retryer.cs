/*
 * Runs a call against a gateway and repeats it while it fails with a TransportException flagged as
 * possibly temporary. Up to retryCount guarded attempts are made, followed by one final unguarded
 * attempt whose exception reaches the caller.
 */
using System;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Interfaces;

namespace ElbeRix.Flow.Client
{
    internal class Retryer<TApi>
    {
        private const int DEFAULT_RETRY_COUNT = 4;
        private TApi gateway;
        private int retryCount;

        public Retryer(TApi gateway) : this(gateway, DEFAULT_RETRY_COUNT)
        {            
        }

        public Retryer(TApi gateway, int retryCount)
        {
            this.gateway = gateway;
            this.retryCount = retryCount;
        }

        public FlowServerResponse<TResult> Try<TResult>(Func<TApi, FlowServerResponse<TResult>> function)
        {
            return Try(function, true);
        }

        /// <summary>
        /// With the default count of 4, a call that keeps failing temporarily runs five times and
        /// the fifth failure is thrown. If tryMoreThanOnce is false, or the count is zero or less,
        /// the call runs once. There is no delay between attempts.
        /// </summary>
        public FlowServerResponse<TResult> Try<TResult>(Func<TApi, FlowServerResponse<TResult>> function, bool tryMoreThanOnce)
        {
            int retry = 0;

            while (tryMoreThanOnce && retry < retryCount)
            {
                FlowServerResponse<TResult> result = null;
                if (TryOnce(function, out result)) return result;
                retry++;
            }

            return function.Invoke(gateway);
        }

        private bool TryOnce<TResult>(Func<TApi, FlowServerResponse<TResult>> function, out FlowServerResponse<TResult> result)
        {
            try
            {
                result = function.Invoke(gateway);
                return true;
            }
            catch (TransportException ex)
            {
                // A transport failure not marked as possibly temporary is rethrown at once and
                // ends the retries. Other exception types are not caught at all.
                if (ex.IsPossiblyTemporary)
                {
                    result = null;
                    return false;
                }

                throw;
            }
        }
    }
}
