/*
 * Read-only marker for a span of the source text, holding its start, its length and the message
 * shown for it.
 */
namespace ElbeRix.Workflow.Scripting.Designtime
{
    public class ErrorRange
    {
        public ErrorRange(int start, int length, string errorMessage)
        {
            Start = start;
            Length = length;
            ErrorMessage = errorMessage;
        }

        public int Start { get; private set; }
        public int Length { get; private set; }
        public string ErrorMessage { get; private set; }
    }
}
