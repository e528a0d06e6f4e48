/*
 * Models a scalar workflow variable by its simple type, nullability and an optional fixed literal
 * value, and provides visitor dispatch, cloning and an empty runtime value. The named factories
 * create non-nullable variables of one simple type each. The empty value is the empty string
 * trinket whatever the declared type, so a Number or Boolean variable also starts out as empty
 * text.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public class SimpleVariable : WorkflowVariable
	{
		/// <summary>
		/// Leaves SimpleType unset; the field-name constructors of RecordVariable and TableVariable
		/// create their members this way.
		/// </summary>
		public SimpleVariable (string name)
			: base (name)
		{
		}

		public SimpleVariable (string name, SimpleType simpleType, bool nullable)
			: base (name, nullable)
		{
			SimpleType = simpleType;
		}

		public static SimpleVariable Text (string name) => new SimpleVariable (name, SimpleType.Text, false);
		public static SimpleVariable Number (string name) => new SimpleVariable (name, SimpleType.Number, false);
		public static SimpleVariable Boolean (string name) => new SimpleVariable (name, SimpleType.Boolean, false);
		public static SimpleVariable DateTime (string name) => new SimpleVariable (name, SimpleType.Datetime, false);
		public static SimpleVariable Binary (string name) => new SimpleVariable (name, SimpleType.Binary, false);

		public SimpleType SimpleType { get; }

		/// <summary>
		/// The one value a literal type allows, as text, or null.
		/// </summary>
		public string KnownValue { get; set; }

		public override T Accept<T> (IWorkflowVariableVisitor<T> visitor)
		{
			return visitor.VisitSimple (SimpleType, Nullable, KnownValue);
		}

		/// <summary>
		/// Nullability goes through the constructor and KnownValue is copied, so the clone gives
		/// the visitor the same type, nullability and known value as the original.
		/// </summary>
		public override WorkflowVariable CloneVariable ()
		{
			var copy = new SimpleVariable (Name, SimpleType, Nullable) {
				ReferenceCount = ReferenceCount,
				KnownValue = KnownValue,
				TypeName = TypeName,
				Module = Module
			};

			return copy;
		}

		public override VariableType Type => VariableType.Simple;
		public override string ToString () => Name;

		internal override ValueTask<Trinket> ToEmptyTrinket ()
		{
			return new ValueTask<Trinket>(StringTrinket.Empty);
		}
	}
}
