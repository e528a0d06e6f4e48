/*
 * A value that absorbs every operation. Each arithmetic, comparison, logical, member-access,
 * membership and call method returns a new UndefinedValue, so an undefined operand carries through
 * a whole expression instead of producing a result.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
	internal class UndefinedValue : IValue
	{
		#region IValue implementation

		public UndefinedValue ()
		{
		}

		/// <summary>
		/// Alias can be set and read, but no member of this class uses it.
		/// </summary>
		public string Alias { get; set; }

		public IValue Plus (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Concat (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Minus (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Times (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Mod (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Through (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue UnaryMinus ()
		{
			return new UndefinedValue ();
		}

		public IValue GreaterThan (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue LessThan (IValue other)
		{
			return new UndefinedValue ();
		}

		/// <summary>
		/// Comparing with anything, including another undefined value, gives undefined rather than
		/// true or false.
		/// </summary>
		public IValue Equals (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue GreaterThanOrEquals (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue LessThanOrEquals (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue NotEquals (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue And (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Or (IValue other)
		{
			return new UndefinedValue ();
		}

		public IValue Not ()
		{
			return new UndefinedValue ();
		}

		public IValue Dot (string symbol)
		{
			return new UndefinedValue ();
		}

		public IValue In (IValue other)
		{
			return new UndefinedValue ();
		}

		/// <summary>
		/// Because IsTruthy is false, an undefined condition acts like a false one wherever
		/// truthiness decides the branch.
		/// </summary>
		public bool IsTruthy
		{
			get { return false; }
		}

		public bool CanBeIterated
		{
			get { return false; }
		}

		/// <summary>
		/// The yield break returns an empty sequence rather than null, so a caller that loops over
		/// it runs zero times.
		/// </summary>
		public IEnumerable<IValue> Iterate ()
		{
			yield break;
		}

		public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter )
		{
			return new UndefinedValue();
		}

		#endregion
	}
}
