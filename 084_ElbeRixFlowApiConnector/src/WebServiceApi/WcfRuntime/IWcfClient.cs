using System;
using System.Linq.Expressions;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
    /// <summary>
    /// Represents a client to a WCF service
    /// </summary>
    /// <typeparam name="T">The contract type</typeparam>
    public interface IWcfClient<T> : IDisposable
    {
        void Call(Expression<Action<T>> codeBlock);
        /// <summary>
        /// This overload only accepts reference types, so value results must be wrapped.
        /// </summary>
        TResult Call<TResult>(Expression<Func<T, TResult>> codeBlock) where TResult : class;
    }
}
