namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	/// <summary>
	/// Provides a mechanism to contain and delete secure keys.
	/// Secure storage allows the client application to save critical information that must be kept safe and not exposed in a publicly way.
	/// </summary>
	public interface IClientSecureStorage
	{
		/// <summary>
		/// Deletes a secured authentication key.
		/// </summary>
		/// <param name="id">The tag to link to the authentication key.</param>
		void DeleteEntry(string id);
		
		/// <summary>
		/// Checks if the a specific authentication key is saved or not.
		/// </summary>
		/// <param name="id">The id of the authentication key.</param>
		bool HasEntry(string id);
		
		/// <summary>
		/// Saves (or overwrites if the key already exists) an authentication key (password) to the secured storage.
		/// </summary>
		/// <param name="id">The tag to link to the authentication key.</param>
		/// <param name="value">The value</param>
		void AddEntry(string id, string value);
		
		/// <summary>
		/// Reads the authentication key which was saved to the secured storage.
		/// </summary>
		/// <param name="id">The id of the authentication key.</param>
		/// <returns>The decrypted password.</returns>
		string ReadEntry(string id);
	}

	/// <summary>
	/// Keys used for persisted client state. Changing a value orphans data that is already stored
	/// under the old key.
	/// </summary>
	internal static class PersistentStorageKeys
	{
		public const string EXECUTIONS_KEY = "Executions";
		public const string EXECUTION_KEY = "Execution";
		public const string EXECUTION_STATES_KEY = "States";
		public const string TREASURES_KEY = "Treasures";
		public const string SUITCASES_KEY = "Suitcases";
		public const string EXECUTION_SUB_TASKS_KEY = "Subtasks";
	}
}
