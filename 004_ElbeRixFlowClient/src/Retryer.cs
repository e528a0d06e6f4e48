/*
 * Runs calls against a gateway object and retries them when a transport failure may be temporary.
 * Try and TryAsync make up to retryCount guarded attempts through TryOnce and TryOnceAsync, which
 * swallow only TransportExceptions flagged as possibly temporary. After those attempts, one final
 * unguarded call runs, so its exception reaches the caller.
 */
namespace ElbeRix.Flow.Client
{
    using ElbeRix.Flow.Communication;
    using ElbeRix.Framework.Util;
    using System;
    using System.Threading.Tasks;

    public class Retryer<TApi>
    {
        private readonly TApi gateway;
        private readonly int retryCount;
        
        /// <summary>
        /// With the default, a call can run up to five times: four guarded attempts, then the final
        /// one.
        /// </summary>
        private const int DEFAULT_RETRY_COUNT = 4;

        public Retryer(TApi gateway)
            : this(gateway, DEFAULT_RETRY_COUNT)
        {
        }

        public Retryer(TApi gateway, int retryCount)
        {
            this.gateway = gateway;
            this.retryCount = retryCount;
        }

        public FlowServerResponse<TResult> Try<TResult>(Func<TApi, FlowServerResponse<TResult>> function, bool tryMoreThanOnce)
        {
            // If tryMoreThanOnce is false, or retryCount is zero or less, the loop is skipped and
            // only the final call runs.
            for (int count = 0; tryMoreThanOnce && count < this.retryCount; count++)
            {
                FlowServerResponse<TResult> result;
                if (this.TryOnce(function, out result))
                    return result;
            }

            return function(this.gateway);
        }

        public async Task<FlowServerResponse<TResult>> TryAsync<TResult>(Func<TApi, Task<FlowServerResponse<TResult>>> function, bool tryMoreThanOnce)
        {
            for (int count = 0; tryMoreThanOnce && count < this.retryCount; count++)
            {
                FlowServerResponse<TResult> result;
                // Async methods cannot have out parameters, so success comes back as a Maybe
                // instead.
                if ((await this.TryOnceAsync(function)).TryGetValue(out result))
                    return result;
            }

            return await function(this.gateway);
        }

        private bool TryOnce<TResult>(Func<TApi, FlowServerResponse<TResult>> function, out FlowServerResponse<TResult> result)
        {
            try
            {
                result = function(this.gateway);
                return true;
            }
            catch (TransportException ex)
            {
                if (ex.IsPossiblyTemporary)
                {
                    result = null;
                    return false;
                }
                // A transport error not marked temporary is rethrown at once, which ends the retry
                // loop.
                throw;
            }
        }

        private async Task<IMaybe<FlowServerResponse<TResult>>> TryOnceAsync<TResult>(Func<TApi, Task<FlowServerResponse<TResult>>> function)
        {
            try
            {
                return (await function(this.gateway)).ToSome();
            }
            catch (TransportException ex)
            {
                if (ex.IsPossiblyTemporary)
                {
                    return Actually.No<FlowServerResponse<TResult>>();
                }
                throw;
            }
        }
    }
}
