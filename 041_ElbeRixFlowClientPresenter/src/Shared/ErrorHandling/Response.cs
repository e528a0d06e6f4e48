/*
 * Reports success, or failure together with a Failure value.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling
{
    public class Response
    {
        /// <summary>
        /// None means success and Some holds the failure. IsSuccess, IsFailure and the branching
        /// methods all read this one value.
        /// </summary>
        private readonly IMaybe<Failure> _inner;

        public static Response OK() => new Response(Actually.No<Failure>());
        public static Response Failure(Failure failure) => new Response(Actually.Yes(failure));

        private Response(IMaybe<Failure> inner)
        {
            _inner = inner;
        }

        public void IfFailure(Action<Failure> action) => _inner.IfSome(action);
        /// <summary>
        /// The success and failure handlers are given in swapped order. The maybe's Match takes the
        /// Some handler, which receives the Failure, first, and the None handler second.
        /// </summary>
        public TResult Match<TResult>(Func<TResult> onSuccess, Func<Failure, TResult> onFailure) => _inner.Match(onFailure, onSuccess);
        public void Switch(Action onSuccess, Action<Failure> onFailure) => _inner.Switch(onFailure, onSuccess);

        public bool IsSuccess() => _inner.IsNone();
        public bool IsFailure() => _inner.IsSome();
    }
}
