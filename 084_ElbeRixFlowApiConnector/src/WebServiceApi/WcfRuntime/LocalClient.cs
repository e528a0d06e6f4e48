using System;
using System.Linq.Expressions;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// Virtual service which is used to control external systems for
    /// debugging purposes and is not meant to be used in production.
    /// </summary>
    public class LocalClient<T> : IWcfClient<T>
    {
        
        private readonly T service;
        
        public LocalClient(T service)
        {
            this.service = service;
        }

        /// <summary>
        /// Runs the expression directly against the wrapped instance. No channel is involved, so
        /// exceptions reach the caller unwrapped and Dispose has nothing to release.
        /// </summary>
        public void Call(Expression<Action<T>> codeBlock)
        {
            var call = codeBlock.Compile();
            call(service);
        }

        public TResult Call<TResult>(Expression<Func<T, TResult>> codeBlock) where TResult : class
        {
            TResult result = null;
            var call = codeBlock.Compile();
            Call((Action<T>)(s =>
            {
                result = call(s);
            }));

            return result;
        }

        private void Call(Action<T> codeBlock)
        {
            codeBlock(service);
        }

        public void Dispose()
        {
            // do nothing
        }
    }
}
