using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper.Compose
{
	/// <summary>
	/// Hands out a distinct parameter name for each value written into a query, then gives the
	/// same names back in the same order, so the values can be bound to them afterwards.
	/// </summary>
	internal class FieldName
	{
		private readonly List<string> _names = new List<string>();
		private int _fetched;

		/// <summary>
		/// The field name with the running count, e.g. Login_0, Login_1 for two values of Login.
		/// </summary>
		public string Add(string fieldName)
		{
			var name = fieldName + "_" + _names.Count;
			_names.Add(name);
			return name;
		}

		/// <summary>
		/// The next name in the order they were added; null when all have been fetched.
		/// </summary>
		public string Fetch()
		{
			return _fetched < _names.Count ? _names[_fetched++] : null;
		}
	}
}
