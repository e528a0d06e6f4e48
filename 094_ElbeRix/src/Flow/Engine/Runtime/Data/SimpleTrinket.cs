/*
 * Base for single-value trinkets, pairing them with simple workflow variables. ConvertToTrinket
 * maps .NET values onto numeric, string, boolean and date trinkets. Equality and hashing rest on
 * each subclass's native value.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data.Operators;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public abstract class SimpleTrinket : Trinket
	{
		public class SimpleValueIsNaNException : ArgumentException { }

		public override bool QuacksLike( WorkflowVariable variable )
		{
			return variable is SimpleVariable;
		}

		public override WorkflowVariable ToVariable( string name )
		{
			return new SimpleVariable( name );
		}

		public override WorkflowVariable.VariableType VariableType
		{
			get { return WorkflowVariable.VariableType.Simple; }
		}

		/// <summary>
		/// Covers fewer types than ConvertToTrinket accepts; long, Guid, char and enums, for
		/// example, are not listed here.
		/// </summary>
		public static bool IsKnownSimpleType( Type dotNetType )
		{
			return
				dotNetType == typeof( string ) || dotNetType == typeof( double ) ||
				dotNetType == typeof( decimal ) || dotNetType == typeof( float ) ||
				dotNetType == typeof( int ) || dotNetType == typeof( bool ) ||
				dotNetType == typeof( DateTime );
		}

		/// <summary>
		/// Checks run in order. Integral types, decimal, float and non-NaN double become a
		/// NumericTrinket through decimal. Convert.ToDecimal throws OverflowException beyond
		/// decimal's range, such as a double of 1e30, an infinity or a float NaN. Guid, char and
		/// enum values become text. A TimeSpan becomes today's date plus that span, so 90 minutes
		/// gives today at 01:30. Null or DBNull become an empty string.
		/// </summary>
		public static SimpleTrinket ConvertToTrinket( object dotNetValueObject )
		{
			if (dotNetValueObject is sbyte ||
				dotNetValueObject is ushort ||
				dotNetValueObject is uint ||
				dotNetValueObject is ulong ||
				dotNetValueObject is byte ||
				dotNetValueObject is decimal ||
				dotNetValueObject is float ||
				dotNetValueObject is short ||
				dotNetValueObject is int ||
				dotNetValueObject is long ||
				(dotNetValueObject is double && !double.IsNaN((double)dotNetValueObject)))
			{
				return new NumericTrinket( Convert.ToDecimal( dotNetValueObject ) );
			}
			else if (dotNetValueObject is Guid)
			{
				return new StringTrinket( ( (Guid)dotNetValueObject ).ToString() );
			}
			else if (dotNetValueObject is string)
			{
				return new StringTrinket( (string)dotNetValueObject );
			}
			else if (dotNetValueObject is char)
			{
				return new StringTrinket( ( (char)dotNetValueObject ).ToString() );
			}
			else if (dotNetValueObject is bool)
			{
				return BooleanTrinket.Get( (bool)dotNetValueObject );
			}
			else if (dotNetValueObject is DateTime)
			{
				return new DateTimeTrinket( (DateTime)dotNetValueObject );
			}
			else if (dotNetValueObject is TimeSpan)
			{
				return new DateTimeTrinket( DateTime.Today.Add( (TimeSpan)dotNetValueObject ) );
			}
			else if (dotNetValueObject is double && double.IsNaN( (double)dotNetValueObject ))
			{
				return NumericTrinket.NotANumber();
			}
			else if (dotNetValueObject is Enum)
			{
				return new StringTrinket( dotNetValueObject.ToString() );
			}
			else if (dotNetValueObject == null ||
					dotNetValueObject.GetType().Name == "DBNull")
			{
				return new StringTrinket( string.Empty );
			}

			// Any other type, such as an array or a custom class, ends here.
			throw new ArgumentException( string.Format( "Unknown simple type '{0}'.", dotNetValueObject.GetType().Name ) );
		}

		/// <summary>
		/// Values of different native types are never equal, so a numeric trinket and a string
		/// trinket with the same text differ; subclasses may override this.
		/// </summary>
		public override bool Equals( object obj )
		{
			SimpleTrinket other = obj as SimpleTrinket;
			return
				other != null &&
				this.ToNativeType().Equals( other.ToNativeType() );
		}

		/// <summary>
		/// Equal native values give equal hashes, keeping this in step with Equals. A null native
		/// value hashes to 0.
		/// </summary>
		public override int GetHashCode()
		{
			object value = this.ToNativeType();
			return ( value == null ) ? 0 : value.GetHashCode();
		}
	}
}
