/*
 * Editor kind for a query search value: boolean, date-time, number or string.
 */
using System;

namespace Elberix.Flow.Communication.DC.QuerySettings
{
	public enum SharedQuerySearchEditorType
	{
		Boolean,
		DateTime,
		Number,
		String,
	}
}
