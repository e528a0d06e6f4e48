/*
 * Appends strings to a StringBuilder with the separator only between neighbours, so a, b, c give
 * "a, b, c" and an empty sequence appends nothing.
 */
using System.Collections.Generic;
using System.Text;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{

	public static class StringBuilderExtensions
	{
		public static void AppendMany(this StringBuilder builder, IEnumerable<string> values, string separator)
		{
			var isFirst = true;
			foreach (var value in values)
			{
				if (!isFirst)
				{
					builder.Append(separator);
				}

				builder.Append(value);
				isFirst = false;
			}
		}
	}
}
