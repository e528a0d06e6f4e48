namespace ElbeRix.Flow.Communication.DC.Administration
{
	/// <summary>
	///		Represents a Scope
	/// </summary>
	public class SharedScope
	{
		private string scopeName;
		private int scopeId;

		/// <summary>
		///		Initialize a ShardScope with given values
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="id"></param>
		public SharedScope(string Name, int id)
		{
			// The parameter hides the property name, so "this." is what makes this assign the
			// property and not the parameter to itself.
			this.Name = Name;
			Id = id;
		}

		/// <summary>
		///		Gets or sets the name of the scope
		/// </summary>
		public string Name
		{
			get { return scopeName; }
			set { scopeName = value; }
		}
		/// <summary>
		///		Gets or sets the Id of the scope
		/// </summary>
		public int Id
		{
			get { return scopeId; }
			set { scopeId = value; }
		}
	}
}
