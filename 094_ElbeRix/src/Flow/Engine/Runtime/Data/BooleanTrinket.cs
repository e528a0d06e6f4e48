/*
 * Boolean simple value with exactly two shared instances, True and False. The constructor is
 * private, so Get always returns one of them. Parsing accepts a boolean word or a number, where
 * any nonzero number counts as true. Packing stores "1" or "0".
 */
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class BooleanTrinket : SimpleTrinket, ICanBePacked
	{

		public static BooleanTrinket True
		{
			get { return trueTrinket; }
		}

		public static BooleanTrinket False
		{
			get { return falseTrinket; }
		}

		public static BooleanTrinket Get( bool value )
		{
			return value ? BooleanTrinket.True : BooleanTrinket.False;
		}

        /// <summary>
        /// These static initializers run before any static member is used, so True and False are
        /// never null.
        /// </summary>
        static BooleanTrinket trueTrinket = new BooleanTrinket( true );
		static BooleanTrinket falseTrinket = new BooleanTrinket( false );

		private BooleanTrinket( bool value )
		{
			Value = value;
		}

		#region Public Properties

		public bool Value { get; private set; }

		#endregion

		#region Base Overrides

		public override object ToNativeType()
		{
			return Value;
		}

		public override bool Equals( object obj )
		{
			BooleanTrinket other = obj as BooleanTrinket;
			return
				other != null &&
				this.Value == other.Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		/// <summary>
		/// A value that is neither a BooleanTrinket nor a bool is turned into text and parsed with
		/// TryParse. A null argument is treated as the text of false. Text that parses neither way
		/// falls back to the base comparison.
		/// </summary>
		public override int CompareTo( object obj )
		{
			BooleanTrinket other;
			if (obj is BooleanTrinket)
			{
				return Value.CompareTo( ((BooleanTrinket)obj).Value );
			}
			else if (obj is bool)
			{
				return Value.CompareTo( (bool)obj );
			}
			else if (TryParse( ( obj ?? (object)false ).ToString(), out other ))
			{
				return this.CompareTo( other );
			}
			else
			{
				return base.CompareTo( obj );
			}
		}

		/// <summary>
		/// Null or empty text counts as False and still succeeds. Other text is tried as a boolean
		/// first and, if that fails, as a decimal: 0 gives False and any other number, such as 2.5,
		/// gives True. Text that parses neither way leaves result null and returns false.
		/// </summary>
		public static bool TryParse( string str, out BooleanTrinket result )
		{
			result = null;
			if (string.IsNullOrEmpty( str ))
			{
				result = BooleanTrinket.False;
			}
			else
			{
				bool boolResult;
				if (ParseAssistant.AssistantTryParse( str, out boolResult ))
				{
					result = BooleanTrinket.Get( boolResult );
				}
				else
				{
					decimal decimalResult;
					if (ParseAssistant.AssistantTryParse( str, out decimalResult ))
					{
						result = BooleanTrinket.Get( decimalResult != 0 );
					}
				}
			}

			return result != null;
		}

		public override string ToString()
		{
			return Value ? bool.TrueString : bool.FalseString;
		}

		#endregion

		#region ICanBePacked Members

		public PackingContainer Pack( PackingContext packingContext )
		{
			return new PackedSimpleTrinket() { Value = Value ? "1" : "0" };
		}

		/// <summary>
		/// Only the exact string "0" unpacks to False. Any other packed value, including one not
		/// written by Pack, becomes True.
		/// </summary>
		public static BooleanTrinket Unpack( PackedSimpleTrinket packed, PackingContext packingContext )
		{
			return ((string)packed.Value == "0") ? BooleanTrinket.False : BooleanTrinket.True;
		}

		#endregion
	}
}
