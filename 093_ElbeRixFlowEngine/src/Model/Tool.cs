
namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>Utility workflow.</summary>
	public class Tool : Executable
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="Tool" /> class.
		/// </summary>
		public Tool()
		{
		}
	}
}
