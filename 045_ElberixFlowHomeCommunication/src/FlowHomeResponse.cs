/*
 * Specializes ResultOrFailure with FlowHomeFailure as the failure type, so a method returning
 * FlowHomeResponse<T> can simply return a T or a FlowHomeFailure.
 */
namespace Elberix.Flow.Home.Communication
{
    public class FlowHomeResponse<TResult> : ResultOrFailure<TResult, FlowHomeFailure>
    {
        /// <summary>
        /// These conversions are declared again because the inherited ones produce the base
        /// ResultOrFailure, which cannot be assigned to this derived type.
        /// </summary>
        public static implicit operator FlowHomeResponse<TResult>(TResult result)
        {
            return new FlowHomeResponse<TResult>(result);
        }

        public static implicit operator FlowHomeResponse<TResult>(FlowHomeFailure failure)
        {
            return new FlowHomeResponse<TResult>(failure);
        }

        public FlowHomeResponse()
        {
        }

        public FlowHomeResponse(TResult result) : base(result)
        {
        }

        public FlowHomeResponse(FlowHomeFailure failure) : base(failure)
        {
        }
    }
}
