using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
	/// <summary>
	///		This class is used to represent and transfer information about sittings
	///		endpoints.
	/// </summary>
	public class SharedSittingInfo
	{
		private string name;
		private DateTime lastActive;

		/// <summary>
		///		Creates a new sitting info object with the given values
		/// </summary>
		/// <param name="lastUser"></param>
		/// <param name="lastActive"></param>
		public SharedSittingInfo(string lastUser, DateTime lastActive)
		{
			// Both values are stored as given; a null user and DateTime.MinValue are accepted
			// without checks.
			LastActive = lastActive;
			LastUser = lastUser;
		}

		/// <summary>
		///		Gets or sets the name of the user that last touched this endpoint
		/// </summary>
		public string LastUser
		{
			// LastUser reads and writes the field named "name"; no other member uses that field.
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		///		Gets or sets the last time when another user than <see cref="LastUser"/>
		///		touched this endpoint.
		/// </summary>
		public DateTime LastActive
		{
			get { return lastActive; }
			set { lastActive = value; }
		}
	}
}
