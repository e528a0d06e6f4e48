/*
 * One inner search condition: key, value, operator and editor, without logic or further nesting.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
	public class SharedQuerySearchPredicateInner
	{
		public String Key { get; set; }

		public String Value { get; set; }

		public SharedQuerySearchOperator Operator { get; set; }

		public SharedQuerySearchEditorType Editor { get; set; }
	}
}
