using System;
using System.Linq.Expressions;

namespace Elberix.Connector.Shared
{
	/// <summary>
	/// A client of a service contract T: each call runs the code block against a channel to the service.
	/// </summary>
	public interface IServiceClient<T> : IDisposable
	{
		void Call(Expression<Action<T>> codeBlock);

		TResult Call<TResult>(Expression<Func<T, TResult>> codeBlock) where TResult : class;
	}
}
