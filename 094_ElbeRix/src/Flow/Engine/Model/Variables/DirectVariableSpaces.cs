using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	/// <summary>
	/// A function map that contains no functions.
	/// </summary>
	/// <remarks>This class is immutable</remarks>
	internal class EmptyFunctionMap : IFunctionMap
	{
		public static EmptyFunctionMap Instance
		{
			get { return _instance; }
		}

		private EmptyFunctionMap()
		{
		}

		public IEnumerable<string> AllFunctionNames
		{
			get { return Enumerable.Empty<string>(); }
		}

		/// <summary>
		/// Always throws, since ContainsFunction is always false; callers should check first.
		/// </summary>
		public FunctionValue GetFunction(string name)
		{
			throw new KeyNotFoundException();
		}

		public bool ContainsFunction(string name)
		{
			return false;
		}

		private static readonly EmptyFunctionMap _instance = new EmptyFunctionMap();
	}

	/// <summary>
	/// An variable space that has no variables in it.
	/// </summary>
	public sealed class EmptyVariableSpace : IVariableSpace
	{
		private static readonly EmptyVariableSpace instance = new EmptyVariableSpace();

		public static EmptyVariableSpace Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Private constructor to prevent instanciation.
		/// </summary>
		private EmptyVariableSpace()
		{
		}

		public bool ContainsVariable(string variableName)
		{
			return false;
		}

		/// <summary>
		/// With yield break the enumerator is empty; no shared state is held, so each call gets a
		/// fresh enumerator.
		/// </summary>
		public IEnumerator<WorkflowVariable> GetEnumerator()
		{
			yield break;
		}

		/// <summary>
		/// Matches the contract of other spaces: a missing name throws rather than returning null.
		/// </summary>
		public WorkflowVariable GetVariable(string variableName)
		{
			throw new KeyNotFoundException();
		}

		public WorkflowVariable GetVariableOrNull(string variableName)
		{
			return null;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			yield break;
		}
	}
}
