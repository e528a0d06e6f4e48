/*
 * Describes a host type TInstance to the script engine through chained builder calls that register
 * members, functions and an optional query. Each member registration fills two parallel stores.
 * One is a runtime accessor that reads the value from an instance; the other is a design-time
 * variable that only describes the member's shape. GetMember chooses between them by whether an
 * instance is present. Functions are bound to the instance at runtime through WithInstance.
 * HasDefaultValue returns false for every member, and GetDefaultValue always throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElbeRix.Framework;
using ElbeRix.Framework.Util;

using ElbeRix.Flow.Engine.Model.Variables;

using IExpressionScope = ElbeRix.Flow.Engine.Scripting.IExpressionScope;
using ILiteralAdapter = ElbeRix.Flow.Engine.Scripting.ILiteralAdapter;

using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class ExternTypeDefinition<TInstance> : IComplexContents
	{
		/// <summary>
		/// Keyed by member name. The indexer assignment means a later registration under the same
		/// name replaces the earlier accessor.
		/// </summary>
		private readonly Dictionary<string, Func<TInstance, IValue>> _accessors = new Dictionary<string,Func<TInstance,IValue>>();
		private readonly MutableMemberMap _members = new MutableMemberMap(new Dictionary<string, WorkflowVariable>());
		private readonly MutableFunctionMap _functions = new MutableFunctionMap();

		/// <summary>
		/// QueryableAs sets both query delegates together; while _queryFunc is null the type is not
		/// queryable.
		/// </summary>
		private Func<TInstance, TableQuery, IValue> _queryFunc;
		private Func<IExpressionScope, TypeValue> _queryResultTypeFunc;
			
		public ExternTypeDefinition(string name)
		{
			Name = name;
		}

		public string Name
		{
			get;
			private set;
		}

		public IMemberMap Members
		{
			get { return _members; }
		}

		public bool IsQueryable
		{
			get
			{
				return _queryFunc != null;
			}
		}

		public IFunctionMap Functions
		{
			get { return _functions; }
		}

		/// <summary>
		/// At runtime this delegates to the registered query. At design time it returns a table
		/// variable named "_" whose row shape comes from _queryResultTypeFunc, so checks can type
		/// the result without data. It throws when no query was registered.
		/// </summary>
		public IValue Query(TInstance instanceOrNull, TableQuery query)
		{
			if (_queryFunc != null)
			{
				if (query.Scope.IsRuntime)
					return _queryFunc(instanceOrNull, query);
				else
					return new TableVariable("_", _queryResultTypeFunc(query.Scope).ComplexContents).ToIValue();
			}
			else
				throw new ProgrammerSanityException(string.Format("The type {0} cannot be queried.", Name));
		}

		public IValue GetMember(TInstance instanceOrNull, string name)
		{
			// A value-type TInstance is never null, so it always takes the runtime branch.
			if (instanceOrNull != null) // Runtime
				return GetRuntimeMember(instanceOrNull, name);
			else // Design time
				return GetDesigntimeMember(name);
		}

		private IValue GetRuntimeMember(TInstance instance, string name)
		{
			// Functions are checked before accessors, so a function shadows a member of the same
			// name. A name that is neither makes the dictionary indexer throw
			// KeyNotFoundException.
			if (_functions.ContainsFunction(name))
				return _functions.GetFunction(name).Cast<ExternTypeFunctionValue<TInstance>>().WithInstance(instance);
			else
				return _accessors[name](instance);
		}

		private IValue GetDesigntimeMember(string name)
		{
			if (_functions.ContainsFunction(name))
				return _functions.GetFunction(name);
			else
				return _members[name].ToIValue();
		}

		public ExternTypeDefinition<TInstance> AddSimpleMember(string name, Func<TInstance, Trinket> accessor)
		{
			// Wraps the accessor so the returned Trinket is converted to a script value on every
			// read.
			_accessors[name] = (TInstance i) => accessor(i).ToIValue();
			_members.Add(name, new SimpleVariable(name));
			return this;
		}

		public ExternTypeDefinition<TInstance> AddComplexMember(string name, string typeName, Func<TInstance, IValue> accessor, ITypeSpace typeSpace)
		{
			_accessors[name] = accessor;
			// The member's design-time shape is looked up by typeName in typeSpace through
			// DerivedComplexContents.
			_members.Add(name, new RecordVariable(name, new DerivedComplexContents(typeSpace, typeName)));
			return this;
		}

		public ExternTypeDefinition<TInstance> AddTableMember(string name, string typeName, Func<TInstance, IValue> accessor, ITypeSpace typeSpace)
		{
			_accessors[name] = accessor;
			_members.Add(name, new TableVariable(name, new DerivedComplexContents(typeSpace, typeName)));
			return this;
		}

		public ExternTypeDefinition<TInstance> AddVoidFunction(string name, string signature, Action<TInstance, IDictionary<string, IValue>> action)
		{
			// Void actions are exposed as functions that return the true literal, so a call still
			// yields a value.
			var fn = new ExternTypeFunctionValue<TInstance>(signature, (instance, args) => {
				action(instance, args);
				return TrinketLiteralAdapter.trueValue;
			});
			_functions.Add(name, fn);
			return this;
		}


		public ExternTypeDefinition<TInstance> AddFunction(string name, string signature, Func<TInstance, IDictionary<string, IValue>, IValue> func)
		{
			_functions.Add(name, new ExternTypeFunctionValue<TInstance>(signature, func));
			return this;
		}

		public ExternTypeDefinition<TInstance> QueryableAs(Func<TInstance, TableQuery, IValue> queryFunc, Func<IExpressionScope, TypeValue> queryResultTypeFunc)
		{
			_queryFunc = queryFunc;
			_queryResultTypeFunc = queryResultTypeFunc;
			return this;
		}

		public bool HasDefaultValue(string member)
		{
			return false;
		}

		public IValue GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
		{
			throw new NotSupportedException("Not supported");
		}
	}
}
