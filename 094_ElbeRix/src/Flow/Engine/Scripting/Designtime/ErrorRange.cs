/*
 * Holds one design-time error: a start offset, a length and a message, set in the constructor and
 * read-only outside the class.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class ErrorRange
    {
        public ErrorRange(int start, int length, string errorMessage)
        {
            this.Start = start;
            this.Length = length;
            this.ErrorMessage = errorMessage;
        }

        public int Start { get; private set; }
        public int Length { get; private set; }
        public string ErrorMessage { get; private set; }
    }
}
