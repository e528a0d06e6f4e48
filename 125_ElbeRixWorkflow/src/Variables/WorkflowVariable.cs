/*
 * Abstract base for named workflow variables. It holds a validated name, a set of sources, and
 * flags for future and system variables. Subclasses supply CloneVariable and Type, and
 * CloneAndRename builds on CloneVariable. AreVariablesEqual compares the type and the name and,
 * for complex variables, recurses into their members. The XmlInclude attributes let the XML
 * serializer handle these subclasses where the base type is declared.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElbeRix.Workflow.Variables;
using Newtonsoft.Json;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Connector;

namespace ElbeRix.Workflow.Variables
{
	[Serializable]
	[XmlInclude(typeof(ComplexVariable))]
	[XmlInclude(typeof(SimpleVariable))]
	[XmlInclude(typeof(RecordVariable))]
	[XmlInclude(typeof(RecordSetVariable))]
	public abstract class WorkflowVariable
	{
		/// <summary>
		/// A name may begin with one optional "$", then a letter or underscore, followed by
		/// letters, digits or underscores; for example "$total_1" is valid and "1abc" is not.
		/// </summary>
		static readonly Regex variableNamePattern = new Regex(@"^\$?[a-zA-Z_][_a-zA-Z0-9]*$", RegexOptions.Compiled);

		public enum VariableType
		{
			Simple,
			Record,
			RecordSet,
			Tuple
		}

		private bool isFuture = false;
		private bool isSystem = false;

		protected WorkflowVariable(string name)
		{
			// An empty name throws ArgumentNullException, the same as a null name.
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			if (!IsValidName(name))
			{
				throw new ArgumentException(string.Format("'{0}' is not a valid variable name.", name));
			}

			Name = name;
			Sources = new HashSet<VariableSource>();
		}

		public abstract WorkflowVariable CloneVariable();

		public WorkflowVariable CloneAndRename(string newName)
		{
			var result = CloneVariable();
			// The new name is assigned directly, so it is not checked by IsValidName the way the
			// constructor checks names.
			result.Name = newName;
			return result;
		}

		public static bool AreVariablesEqual(WorkflowVariable variable1, WorkflowVariable variable2)
		{
			if (variable1.Type != variable2.Type)
			{
				return false;
			}
			if (variable1.Name != variable2.Name)
			{
				return false;
			}
			if (variable1 is ComplexVariable)
			{
				return AreComplexContentsEqual(variable1 as ComplexVariable, variable2 as ComplexVariable);
			}
			return true;
		}

		public static bool AreComplexContentsEqual(ComplexVariable c1, ComplexVariable c2)
		{
			// Members are compared in both directions: every key in c1 must be in c2 with an equal
			// variable, and every key in c2 must be in c1. Key order does not matter, and nested
			// complex members recurse through AreVariablesEqual.
			return c1.Members.All(pair => c2.Members.ContainsKey(pair.Key) && AreVariablesEqual(pair.Value, c2.Members[pair.Key]))
			  && c2.Members.Keys.All(k => c1.Members.ContainsKey(k));
		}


		public HashSet<VariableSource> Sources { get; set; }


		public string Name
		{
			get;
			// set only for clone purposes
			set;
		}

		public bool IsFuture
		{
			get
			{
				return isFuture;
			}
			set
			{
				isFuture = value;
			}
		}

		public bool IsSystemVariable
		{
			get
			{
				return isSystem;
			}
			set
			{
				isSystem = value;
			}
		}

		public abstract VariableType Type { get; }


		public static bool IsValidName(string name)
		{
			return name != null && variableNamePattern.IsMatch(name);
		}

		public static bool IsReservedTokenName(string name)
		{
		    // The result depends only on the first token that the tokenizer produces for the name.
		    return new Tokenizer().Tokenize(name).First().IsReservedTokenType;
		}

		/// <summary>
		/// The parameterless constructor leaves Name and Sources unset; the serializer is expected
		/// to fill them.
		/// </summary>
		[Obsolete("Only for serialization")]
		public WorkflowVariable()
		{
		}

	}
}
