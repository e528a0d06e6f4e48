using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	/// <summary>
	/// Derives from KeyNotFoundException so that callers catching lookup misses also catch this.
	/// </summary>
	public class TrinketNotFoundException : KeyNotFoundException
	{
		/// <summary>
		/// Constructs a new instance of the <see cref="TrinketNotFoundException"/> class.
		/// </summary>
		/// <param name="trinketName">The name of the trinket that could not be found.</param>
		public TrinketNotFoundException(string trinketName)
			: base(string.Format("Could not find trinket '{0}'", trinketName))
		{ }
	}
}
