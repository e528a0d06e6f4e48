/*
 * Describes a host type to the script engine and is built up through chained Add calls, each of
 * which returns the definition. Every data member is stored twice: once as an accessor that reads
 * it from a live instance and once as a workflow variable that describes it at design time.
 * Functions go into a separate map as ExternTypeFunctionValue prototypes. GetMember chooses
 * between live and descriptive answers by whether an instance is present, and Query makes the same
 * choice through the scope's IsRuntime flag. Registering a query function with QueryableAs makes
 * the type queryable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class ExternTypeDefinition<TInstance> : IComplexContents
    {
        /// <summary>
        /// Runtime readers keyed by member name; AddSimpleMember, AddComplexMember and
        /// AddTableMember fill this map.
        /// </summary>
        private readonly Dictionary<string, Func<TInstance, IValue>> _accessors = new Dictionary<string, Func<TInstance, IValue>>();
        
        
        private readonly MutableMemberMap _members = new MutableMemberMap(new Dictionary<string, WorkflowVariable>());

        private readonly MutableFunctionMap _functions = new MutableFunctionMap();
        /// <summary>
        /// QueryableAs sets both query fields together, but only the query function decides
        /// IsQueryable.
        /// </summary>
        private Func<TInstance, TableQuery, IValue> _queryFunc;
        private Func<IExpressionScope, TypeValue> _queryResultTypeFunc;

        public ExternTypeDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsQueryable
        {
            get { return _queryFunc != null; }
        }

        public IMemberMap Members
        {
            get { return _members; }
        }

        public IFunctionMap Functions
        {
            get { return _functions; }
        }

        public IValue Query(TInstance instanceOrNull, TableQuery query)
        {
            if (_queryFunc != null)
            {
                if (query.Scope.IsRuntime)
                {
                    return _queryFunc(instanceOrNull, query);
                }
                else
                {
                    // At design time no query runs; the result is a table variable named _ whose
                    // contents come from the result-type function.
                    WorkflowVariable fakeVar = new TableVariable("_", _queryResultTypeFunc(query.Scope).ComplexContents);
                    return fakeVar.ToIValue();
                }
            }
            else throw new ProgrammerSanityException("The type " + Name + " cannot be queried.");
        }

        public IValue GetMember(TInstance instanceOrNull, string name)
        {
            // For a value-type TInstance this test is always true, so only reference types can
            // reach the design-time branch.
            if (instanceOrNull != null)
            {
                return GetRuntimeMember(instanceOrNull, name);
            }
            else
            {
                return GetDesigntimeMember(name);
            }
        }

        private IValue GetRuntimeMember(TInstance instance, string name)
        {
            if (_functions.ContainsFunction(name))
            {
                // Functions are stored unbound, and each runtime access creates a copy bound to
                // this instance. The cast holds because only AddVoidFunction and AddFunction add
                // to this map.
                return ((ExternTypeFunctionValue<TInstance>)_functions.GetFunction(name)).WithInstance(instance);
            }
            else
            {
                // A name that is neither a function nor an accessor throws KeyNotFoundException.
                return _accessors[name](instance);
            }
        }

        private IValue GetDesigntimeMember(string name)
        {
            if (_functions.ContainsFunction(name))
            {
                return _functions.GetFunction(name);
            }
            else
            {
                return _members[name].ToIValue();
            }
        }

        public ExternTypeDefinition<TInstance> AddSimpleMember(string name, Func<TInstance, Trinket> accessor)
        {
            // The Trinket returned by the accessor is converted to an IValue on every read.
            _accessors[name] = (i) => accessor(i).ToIValue();
            _members.Add(name, new SimpleVariable(name));
            return this;
        }

        public ExternTypeDefinition<TInstance> AddComplexMember(string name, String typeName, Func<TInstance, IValue> accessor, ITypeSpace typeSpace)
        {
            _accessors[name] = accessor;
            _members.Add(name, new RecordVariable(name, new DerivedComplexContents(typeSpace, typeName)));
            return this;
        }

        public ExternTypeDefinition<TInstance> AddTableMember(string name, String typeName, Func<TInstance, IValue> accessor, ITypeSpace typeSpace)
        {
            _accessors[name] = accessor;
            _members.Add(name, new TableVariable(name, new DerivedComplexContents(typeSpace, typeName)));
            return this;
        }

        public ExternTypeDefinition<TInstance> AddVoidFunction(string name, string signature, Action<TInstance, IReadOnlyDictionary<string, IValue>> action)
        {
            var function = new ExternTypeFunctionValue<TInstance>(signature, (instance, args) =>
            {
                action(instance, args);
                // Void actions still return the true value, so every call yields a result.
                return TrinketLiteralAdapter.trueValue;
            });
            _functions.Add(name, function);
            return this;
        }

        public ExternTypeDefinition<TInstance> AddFunction(string name, string signature, Func<TInstance, IReadOnlyDictionary<string, IValue>, IValue> func)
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
            // No member has a default, which matches GetDefaultValue always throwing.
            return false;
        }

        public ValueTask<IValue> GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
        {
            throw new NotSupportedException("Not supported");
        }
    }


}
