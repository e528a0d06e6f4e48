/*
 * Response for calls with no payload, where success is the string "ok" held as Result.
 */
namespace Elberix.Flow.Home.Communication
{
    public class FlowHomeVoidResponse : FlowHomeResponse<string>
    {
        public static FlowHomeVoidResponse Okay()
        {
            return new FlowHomeVoidResponse();
        }

        /// <summary>
        /// Needed because the inherited implicit conversion from a failure yields
        /// FlowHomeResponse&lt;string&gt;, not this type.
        /// </summary>
        public FlowHomeVoidResponse(FlowHomeFailure failure) : base(failure)
        {
        }

        public FlowHomeVoidResponse() : base("ok")
        {
        }
    }
}
