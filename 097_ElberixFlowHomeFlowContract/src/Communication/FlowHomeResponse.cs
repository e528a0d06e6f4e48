/*
 * Result-or-failure type fixed to FlowHomeFailure. It needs its own implicit operators because
 * those inherited from ResultOrFailure yield the base type, which cannot convert implicitly to
 * FlowHomeResponse<TResult>; with them, a method can return a TResult or a FlowHomeFailure
 * directly.
 */
namespace Elberix.FlowHome.Flow.Contract.Communication
{
    public class FlowHomeResponse<TResult> : ResultOrFailure<TResult, FlowHomeFailure>
    {
        public static implicit operator FlowHomeResponse<TResult>(TResult result) => new FlowHomeResponse<TResult>(result);

        public static implicit operator FlowHomeResponse<TResult>(FlowHomeFailure failure) => new FlowHomeResponse<TResult>(failure);

        public FlowHomeResponse() { }

        public FlowHomeResponse(TResult result) : base(result) { }

        public FlowHomeResponse(FlowHomeFailure failure) : base(failure) { }
    }
}
