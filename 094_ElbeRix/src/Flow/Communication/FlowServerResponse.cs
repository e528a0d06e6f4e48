using System;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Communication
{
    /// <summary>
    /// Результат запроса к серверу со стороны клиента.
    /// </summary>
    public class FlowServerResponse <TResult> : ResultOrFailure<TResult, FlowServerFailure>
    {
        /// <summary>
        /// Only the result conversion is redeclared here; a FlowServerFailure converts only to the
        /// base type, so failures need the constructor.
        /// </summary>
        public static implicit operator FlowServerResponse <TResult> (TResult result)
        {
            return new FlowServerResponse<TResult>(result);
        }
        public FlowServerResponse()
        {
        }

        public FlowServerResponse(TResult result) : base(result)
        {
        }

        public FlowServerResponse(FlowServerFailure failure)
            : base(failure)
        {
        }

        /// <summary>
        /// Описание работы клиент-серверной транспортировки
        /// </summary>
        public NetworkLog NetworkLog { get; set; }
    }

    /// <summary>
    /// Результат запроса к серверу со стороны клиента. Для запросов, которым не нужо вернуть результат.
    /// </summary>
    public class FlowServerVoidResponse : FlowServerResponse<String>
    {
        /// <summary>
        /// Each call creates a new instance, and its Result is "ok".
        /// </summary>
        public static FlowServerVoidResponse Okay()
        {
            return new FlowServerVoidResponse();
        }

        public FlowServerVoidResponse(FlowServerFailure failure) : base(failure)
        {}

        /// <summary>
        /// The non-null placeholder string is needed because the base constructor rejects null, and
        /// it also makes IsSuccess true.
        /// </summary>
        public FlowServerVoidResponse() : base("ok")
        {
        }
    }
}
