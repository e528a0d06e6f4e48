using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	/// <summary>
	/// The outermost runtime scope: each variable is the trinket of that name in the space. It
	/// declares no types and no field expectation.
	/// </summary>
	internal class TrinketExpressionScope : IExpressionScope
	{
		private readonly ITrinketSpace trinkets;
		private RuntimeFunctions _functions;

		public TrinketExpressionScope(ITrinketSpace trinkets)
		{
			this.trinkets = trinkets;
		}

		public bool IsRuntime => true;

		public IComplexContents Expectation => null;

		public IExpressionResolutionContext ResolutionContext => DefaultResolutionContext.Get();

		/// <summary>
		/// A name missing from the space fails in the space's Read; callers check HasVariable first.
		/// </summary>
		public async ValueTask<IValue> ResolveVariable(string symbol)
		{
			return TrinketValueObject.Create(await trinkets.Read(symbol));
		}

		public bool HasVariable(string symbol)
		{
			return trinkets.Contains(symbol);
		}

		public IMaybe<TypeValue> ResolveType(string typeName)
		{
			return Actually.No<TypeValue>();
		}

		public IFunctionLibrary CreateFunctionLibrary()
		{
			return _functions ?? (_functions = new RuntimeFunctions(this, TrinketLiteralAdapter.Instance));
		}
	}
}
