/*
 * Response with no payload: the parameterless constructor stores the string "ok" as Result, so
 * IsSuccess becomes true, and Okay() is shorthand for that.
 */
namespace Elberix.FlowHome.Flow.Contract.Communication
{
    public class FlowHomeVoidResponse : FlowHomeResponse<string>
    {
        public static FlowHomeVoidResponse Okay() => new FlowHomeVoidResponse();

        public FlowHomeVoidResponse(FlowHomeFailure failure) : base(failure) { }

        public FlowHomeVoidResponse() : base("ok") { }
    }
}
