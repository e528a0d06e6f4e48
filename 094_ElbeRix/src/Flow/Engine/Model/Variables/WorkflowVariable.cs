/*
 * Base class for named workflow variables, covering name validation, cloning and structural
 * comparison; ComplexVariable adds member contents for records and tables. Two variables compare
 * equal when their names and VariableType match and, for complex variables, their contents match
 * too. Contents match by type name when both are derived, and otherwise member by member, using
 * the same variable equality again for each member. A complex variable can also expose its members
 * as a variable space, optionally placed in front of an outer space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public abstract class WorkflowVariable
	{
		/// <summary>
		/// An optional leading $, then a letter, underscore or $, then letters, digits or
		/// underscores: "$x", "$$x" and "_a1" match, while "1a" and "a-b" don't.
		/// </summary>
		private static readonly Regex VariableNamePattern = new Regex(@"^\$?[\$a-zA-Z_][_a-zA-Z0-9]*$");

		private int _referenceCount;
		private string _name;
		private bool _isFuture;
		private bool _isSystemVariable;

		public enum VariableType { Simple, Record, Table, Tuple }

		protected WorkflowVariable(String name)
		{
			// An empty name also raises ArgumentNullException, not ArgumentException.
			if (String.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");
			if (!IsValidName(name))
				throw new ArgumentException(String.Format("'{0}' is not a valid variable name.", name));

			Name = name;
		}

		internal abstract Trinket ToEmptyTrinket();
		public abstract WorkflowVariable CloneVariable();

		public abstract VariableType Type { get; }

		public int ReferenceCount
		{
			get { return _referenceCount; }
			set { _referenceCount = value; }
		}

		/// <summary>
		/// The new name goes through the Name setter, which runs none of the constructor's
		/// validation.
		/// </summary>
		public WorkflowVariable CloneAndRename(string newName)
		{
			var clone = CloneVariable();
			clone.Name = newName;
			return clone;
		}

		public static bool AreVariableTypesEqual(WorkflowVariable variable1, WorkflowVariable variable2)
		{
			if (variable1.Type != variable2.Type)
				return false;

			if (variable1 is ComplexVariable)
			{
				return AreComplexContentsEqual(variable1 as ComplexVariable, variable2 as ComplexVariable);
			}

			return true;
		}

		public static bool AreAllVariablesEqual(IEnumerable<WorkflowVariable> variables)
		{
			// Materialized once so Any, Count, First and Skip don't each re-enumerate the source.
			variables = variables.ToList();

			if (!variables.Any())
				return true;

			if (variables.Count() == 1)
				return true;

			// Each variable is compared with the first one; for example [a:Simple, a:Simple,
			// a:Table] fails on the third.
			return variables.Skip(1).All(v => AreVariablesEqual(variables.First(), v));
		}

		public static bool AreVariablesEqual(WorkflowVariable variable1, WorkflowVariable variable2)
		{
			return variable1.Name == variable2.Name &&
				   AreVariableTypesEqual(variable1, variable2);
		}

		public static bool AreComplexContentsEqual(ComplexVariable c1, ComplexVariable c2)
		{
			return AreComplexContentsEqual(c1.ComplexContents, c2.ComplexContents);
		}

		public static bool AreComplexContentsEqual(IComplexContents c1, IComplexContents c2)
		{
            // Two derived contents compare only by type name, without resolving their definitions.
            if (c1.IsDerived() && c2.IsDerived())
				return c1.AsDerived().Name == c2.AsDerived().Name;

			// Checking both directions makes sure the key sets are identical: c1 {a,b} against c2
			// {a,b,c} passes the first check but fails the second.
			return c1.Members.All(pair => c2.Members.ContainsKey(pair.Key) && AreVariablesEqual(pair.Value, c2.Members[pair.Key])) &&
				   c2.Members.Keys.All(k => c1.Members.ContainsKey(k));
		}

		/// <summary>
		/// Returns the first c1 key that is missing from c2 or differs there, else the first key
		/// that only c2 has, else null when they match.
		/// </summary>
		public static string ComplexeContentFirstDifference(ComplexVariable c1, ComplexVariable c2)
		{
			var hasMemberDifferences =
				c1.Members.Any(
					pair => !c2.Members.ContainsKey(pair.Key) || !AreVariablesEqual(pair.Value, c2.Members[pair.Key]));
			if (hasMemberDifferences)
				return c1.Members.First(
					pair => !c2.Members.ContainsKey(pair.Key) || !AreVariablesEqual(pair.Value, c2.Members[pair.Key])).Key;
			
			return c2.Members.Keys.FirstOrDefault(k => !c1.Members.ContainsKey(k));
	    }

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public bool IsFuture
		{
			get { return _isFuture; }
			set { _isFuture = value; }
		}

		public bool IsSystemVariable
		{
			get { return _isSystemVariable;}
			set { _isSystemVariable = value; }
		}

		public static bool IsValidVariableName(string variableName, bool allowEmpty)
		{
			// Null or empty is allowed only when the caller asks; otherwise a name must fit the
			// pattern and not be a reserved script keyword.
			if (String.IsNullOrEmpty(variableName))
				return allowEmpty;

			return IsValidName(variableName) && !FlowScriptExpression.IsReservedKeyword(variableName);
		}

		public static bool IsValidName(string name)
		{
			return name != null && VariableNamePattern.IsMatch(name);
		}
	}

	public abstract class ComplexVariable : WorkflowVariable
	{
		private readonly IComplexContents contents;

		protected ComplexVariable(String name, IComplexContents contents) : base(name)
		{
			this.contents = contents;
		}

		protected ComplexVariable(string name, ITypeSpace typeSpace, string typeName)
			: this(name, new DerivedComplexContents(typeSpace, typeName))
		{
		}

		/// <summary>
		/// Duplicates by name are dropped first, since DirectComplexContents builds a dictionary
		/// keyed by name, which would throw on a repeated name.
		/// </summary>
		protected ComplexVariable(string name, IEnumerable<WorkflowVariable> members) :
			this(name, new DirectComplexContents(members.Distinct(v => v.Name)))
		{
		}

		public bool QuacksLike(ComplexVariable other)
		{
			return AreComplexContentsEqual(ComplexContents, other.ComplexContents);
		}

		public bool QuacksLike(IComplexContents other)
		{
			return AreComplexContentsEqual(ComplexContents, other);
		}

		public IComplexContents ComplexContents
		{
			get { return contents; }
		}

		public IMemberMap Members
		{
			get { return contents.Members; }
		}

		public IVariableSpace ToVariableSubspace()
		{
			return new WorkflowVariableCollection(Members.Values);
		}

		public IVariableSpace ToVariableSubspace(IVariableSpace outer)
		{
			// Members come first in the chain, so a member shadows an outer variable with the same
			// name.
			return new ChainedVariableSpace(new WorkflowVariableCollection(Members.Values), outer);
		}
	}
}
