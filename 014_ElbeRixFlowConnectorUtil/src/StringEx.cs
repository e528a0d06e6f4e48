namespace ElbeRix.Common
{
	internal static class StringEx
	{
		/// <summary>
		/// Ordinal comparison ignoring case; two nulls are equal.
		/// </summary>
		public static bool EqualsNoCase(this string value, string other) => string.Equals(value, other, System.StringComparison.OrdinalIgnoreCase);
	}
}
