/*
 * Immutable start and length pair, set only through the constructor.
 */
namespace Elberix.Connector.Database.Shared
{
    internal class Span
    {
        public Span(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public int Start { get; private set; }

        public int Length { get; private set; }
    }
}
