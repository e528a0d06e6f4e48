/*
 * Represents a type as a script value, which may be generic over named type arguments. Specialize
 * turns a generic type into a new non-generic TypeValue whose contents have the arguments
 * substituted. That new value keeps the map from names to types, so CreateSubstitutionScope can
 * expose those names to expressions evaluated for it. Any operation the base class does not
 * support on a type is reported as a SyntaxException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Framework.Util;


namespace ElbeRix.Flow.Engine.Scripting
{
	public class TypeValue : ValueBase, ISpecializableValue
	{
		private readonly List<string> _genericTypeArgumentNames;
		private readonly Dictionary<string, IValue> _substitutionScope;

		public TypeValue(string name, IComplexContents contents)
			: this(name, contents, Enumerable.Empty<string>())
		{
		}
		public TypeValue(string name, IComplexContents contents, IEnumerable<string> genericTypeArgumentNames)
			: this(name, contents, genericTypeArgumentNames, null)
		{

		}

		private TypeValue(string name, IComplexContents contents, IEnumerable<string> genericTypeArgumentNames, IDictionary<string, TypeValue> substitutionScope)
		{
			ComplexContents = contents;
			TypeName = name;
			_genericTypeArgumentNames = genericTypeArgumentNames.ToList();
			
			// Only Specialize passes a map; the public constructors start with an empty one.
			if (substitutionScope != null)
				_substitutionScope = substitutionScope.ToDictionary(p => p.Key, p => (IValue)p.Value); 
			else
				_substitutionScope = new Dictionary<string, IValue>();
		}

		internal IExpressionScope CreateSubstitutionScope(IExpressionScope scope)
		{
			if (_substitutionScope == null) return scope;
			return new DictionaryExpressionScope(_substitutionScope, scope);
		}

		public bool IsGeneric
		{
			get
			{
				return GenericTypeArgumentNames.Any();
			}
		}
		public IEnumerable<string> GenericTypeArgumentNames
		{
			get
			{
				return _genericTypeArgumentNames;
			}
		}
		public IValue Specialize(IEnumerable<TypeValue> typeValues)
		{
			if (!IsGeneric) throw new SyntaxException("Cannot specialize a non-generic type.");
			// Zip pairs names with types by position and stops at the end of the shorter list; a
			// repeated argument name makes ToDictionary throw.
			var substitutionDictionary = GenericTypeArgumentNames.Zip(typeValues, (name, type) => new {name, type}).ToDictionary(x => x.name, x => x.type);
			// For example, a type named List with the argument T, specialized with a type named
			// Number, gets the name List<Number>.
			var typeName = string.Format("{0}<{1}>", TypeName, string.Join(", ", substitutionDictionary.Values.Select(v => v.TypeName).ToArray()));
			return new TypeValue(typeName, ComplexContents.Specialize(substitutionDictionary), Enumerable.Empty<string>(), substitutionDictionary);
		}
		/// <summary>
		/// This strange method is used for variables that are initialized with a type. The name of the type can for example be $myvariable_type or $mytable_rowtype
		/// </summary>
		public static string CreateInferredTypeName(ComplexVariable variable)
		{
			// For example, a table variable named orders gives $orders_rowtype, and any other
			// variable named orders gives $orders_type.
			if (variable.IsTable()) return "$"+variable.Name+"_rowtype";
			return "$" + variable.Name + "_type";
		}

		public string TypeName { get; private set; }
		
		public IComplexContents ComplexContents { get; private set; }

		protected override System.Exception GetNonSupportedOperationException(string name)
		{
			return new SyntaxException("Invalid operation on a type.");
		}

	}
}
