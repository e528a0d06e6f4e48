/*
 * Holds one error found in an expression: its start position, its length and its message, all set
 * only by the constructor.
 */
namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	public class ErrorRange
	{
		public ErrorRange(int start, int length, string errorMessage)
		{
			Start			= start;
			Length			= length;
			ErrorMessage	= errorMessage;
		}

		public int		Start
		{
			get;
			private set;
		}

		public int		Length
		{
			get;
			private set;
		}

		public string	ErrorMessage
		{
			get;
			private set;
		}
	}
}
