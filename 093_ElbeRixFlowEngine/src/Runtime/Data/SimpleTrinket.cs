/*
 * Base for scalar trinkets, all of which map to a SimpleVariable whatever their value.
 * ConvertToTrinket turns boxed .NET values into string, numeric, boolean or date-time trinkets.
 * Equality and hashing go through the native value that each subclass returns from ToNativeType.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Json.JsonWrappers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public abstract class SimpleTrinket : Trinket
    {
        public abstract bool TryParseDateTime(out DateTimeTrinket dateTime);
        public abstract bool TryParseNumber(out NumericTrinket numeric);

        public abstract void WriteValue(JsonWriterWrapper writer);

        public static bool IsKnownSimpleType(Type dotNetType)
        {
            // Accepts only these seven types, so a long returns false here even though
            // ConvertToTrinket can convert it.
            return
                dotNetType == typeof (string) ||
                dotNetType == typeof (double) ||
                dotNetType == typeof (decimal) ||
                dotNetType == typeof (float) ||
                dotNetType == typeof (int) ||
                dotNetType == typeof (bool) ||
                dotNetType == typeof (DateTime);
        }

        public override bool QuacksLike(WorkflowVariable variable)
        {
            return variable is SimpleVariable;
        }

        public override ValueTask<WorkflowVariable> ToVariable(string name)
        {
            // Only the name is carried over; the value does not appear in the variable.
            return new ValueTask<WorkflowVariable>(new SimpleVariable(name));
        }

        public override WorkflowVariable.VariableType VariableType
        {
            get { return WorkflowVariable.VariableType.Simple; }
        }
        
        public static SimpleTrinket ConvertToTrinket(object dotNetValueObject)
        {
            // Integer types, decimal, float and non-NaN double all become decimals.
            // Convert.ToDecimal throws OverflowException for values outside decimal's range.
            if 
            (
                dotNetValueObject is sbyte ||
                dotNetValueObject is ushort || 
                dotNetValueObject is uint || 
                dotNetValueObject is ulong ||
                dotNetValueObject is byte ||
                dotNetValueObject is decimal ||
                dotNetValueObject is float || 
                dotNetValueObject is short || 
                dotNetValueObject is int || 
                dotNetValueObject is long ||
                (dotNetValueObject is double && !double.IsNaN((double)dotNetValueObject))
            )
            {
                return NumericTrinket.Create(Convert.ToDecimal(dotNetValueObject));
            }
            else if (dotNetValueObject is Guid)
            {
                return StringTrinket.Create(((Guid)dotNetValueObject).ToString());
            }
            else if (dotNetValueObject is string)
            {
                return StringTrinket.Create((string)dotNetValueObject);
            }
            else if (dotNetValueObject is char)
            {
                return StringTrinket.Create(((char)dotNetValueObject).ToString());
            }
            else if (dotNetValueObject is bool)
            {
                return BooleanTrinket.Get((bool)dotNetValueObject);
            }
            else if (dotNetValueObject is DateTime)
            {
                return new DateTimeTrinket((DateTime)dotNetValueObject);
            }
            else if (dotNetValueObject is TimeSpan)
            {
                // A span is read as a time of day on today's date: 01:30 becomes today at 01:30.
                return new DateTimeTrinket(DateTime.Today.Add((TimeSpan)dotNetValueObject));
            }
            else if (dotNetValueObject is double && double.IsNaN((double)dotNetValueObject))
            {
                // NaN doubles are kept out of the numeric branch above and end up here.
                return NumericTrinket.NotANumber();
            }
            else if (dotNetValueObject is Enum)
            {
                // Enum values become their name text.
                return StringTrinket.Create(dotNetValueObject.ToString());
            }
            else if(
                dotNetValueObject == null ||
                dotNetValueObject.GetType().Name == "DBNull" ||
                dotNetValueObject.GetType().Name.Equals("SqlHierarchyId"))
            {
                return StringTrinket.Create(string.Empty);
            }
            else if (dotNetValueObject is System.Numerics.BigInteger)
            {
                return StringTrinket.Create(dotNetValueObject.ToString());
            }
            else
            {
                // Every value not matched above is rejected.
                throw new ArgumentException(string.Format("Unknown simple type '{0}'.", dotNetValueObject.GetType().Name));
            }
        }

        public override bool Equals(object obj)
        {
            var simple = obj as SimpleTrinket;
            // Two simple trinkets are equal when their native values are equal under
            // object.Equals.
            return simple != null && this.ToNativeType().Equals(simple.ToNativeType());
        }

        public override int GetHashCode()
        {
            var v = ToNativeType();
            // A null native value hashes to 0.
            if (v == null) return 0;
            return v.GetHashCode();
        }
    }
}
