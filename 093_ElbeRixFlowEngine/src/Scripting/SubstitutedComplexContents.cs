/*
 * Builds a copy of complex type contents in which generic type names are replaced by concrete
 * TypeValues. Members are copied first. Each complex member is then replaced by the substituted
 * type when it is a derived type whose name matches, or wrapped recursively otherwise. Generic
 * functions are wrapped as specialized values, while default values still come from the original.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting
{
	internal class SubstitutedComplexContents : IComplexContents
	{
		private readonly IComplexContents _original;
		private readonly IReadOnlyDictionary<string, TypeValue> _substitutions;
		private readonly MutableMemberMap _members;
		private readonly IFunctionMap _functions;

		public SubstitutedComplexContents(IComplexContents original, IReadOnlyDictionary<string, TypeValue> substitutions)
		{
			_original = original;
			_substitutions = substitutions;

			_members = new MutableMemberMap(_original.Members);

			foreach (var member in _original.Members.Values.OfType<ComplexVariable>())
			{
				// Derived contents whose name has no substitution keep the original member
				// unchanged.
				if (member.ComplexContents.IsDerived())
				{
					var name = member.ComplexContents.AsDerived().Name;
					if (substitutions.ContainsKey(name))
					{
						_members.Replace(
							member.Name,
							substitutions[name].ComplexContents.ToVariable(member.Name, member.IsTable()));
					}
				}
				else
				{
					// Recursing into nested complex types lets substitutions apply at any depth.
					_members.Replace(
						member.Name,
						new SubstitutedComplexContents(member.ComplexContents, substitutions).ToVariable(member.Name, member.IsTable()));
				}
			}

			_functions = SpecializeFunctions(original.Functions, substitutions);
		}

		private static IFunctionMap SpecializeFunctions(IFunctionMap originalFunctions, IReadOnlyDictionary<string, TypeValue> substitutions)
		{
			var specializedFunctions = new MutableFunctionMap();

			foreach (var functionName in originalFunctions.AllFunctionNames)
			{
				var function = originalFunctions.GetFunction(functionName);

				// Non-generic functions are shared as they are.
				if (function.IsGeneric)
				{
					specializedFunctions.Add(functionName, new SpecializedFunctionValue(function, substitutions));
				}
				else
				{
					specializedFunctions.Add(functionName, function);
				}
			}

			return specializedFunctions;
		}

		public IMemberMap Members => _members;

		public IFunctionMap Functions => _functions;

		/// <summary>
		/// Defaults are not specialized and are evaluated by the original contents.
		/// </summary>
		public ValueTask<IValue> GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
		{
			return _original.GetDefaultValue(member, scope, adapter);
		}

		public bool HasDefaultValue(string member)
		{
			return _original.HasDefaultValue(member);
		}

	}
}
