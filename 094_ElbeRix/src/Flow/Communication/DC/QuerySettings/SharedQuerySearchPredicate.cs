/*
 * Describes one search condition by key, operator, value and editor, with a logic setting and a
 * list of inner conditions that the constructor creates empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
	public class SharedQuerySearchPredicate
	{
		public String Key { get; set; }

		public SharedQuerySearchOperator Operator { get; set; }

		public String Value { get; set; }

		public SharedQuerySearchEditorType Editor { get; set; }

		public SharedQuerySearchLogic Logic { get; set; }

		public List<SharedQuerySearchPredicateInner> Predicates { get; set; }

		public SharedQuerySearchPredicate()
		{
			Predicates = new List<SharedQuerySearchPredicateInner>();
		}
	}
}
