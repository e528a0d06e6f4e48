/*
 * Adds one variable, this, bound to a given value, on top of an outer scope; other names and all
 * types are left to the chained parent.
 */
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Threading.Tasks;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class ScopeWithSelf : ChainedExpressionScope, IDesigntimeExpressionScope
	{
		private readonly IValue _self;

		public ScopeWithSelf(IValue self, IExpressionScope outer) : base(outer)
		{
			_self = self;
		}

		public IEnumerable<AutoCompleteItem> AutocompleteItems
		{
			get
			{
				// The this keyword is listed first, followed by the parent's items when the parent
				// is a designtime scope; otherwise only this is offered.
				yield return AutoCompleteItem.CreateKeywordItem("this");

				if(Parent is IDesigntimeExpressionScope designScope)
				{
					foreach (var i in designScope.AutocompleteItems)
					{
						yield return i;
					}
				}
			}
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			return symbol == "this";
		}

		protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
		{
			return No<TypeValue>();
		}

		protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
		{
			if(symbol == "this")
			{
				return new ValueTask<IValue>(_self);
			}
			// Any other symbol throws, so callers need HasVariableOnThisLevel to return true
			// before calling this.
			throw new KeyNotFoundException();
		}
	}
}
