/*
 * Binds a non-empty name to a variable usage that must expect a simple variable. Resolve reads the
 * current value from a trinket space. Pack keeps the name and the usage's string form, and the
 * unpacking constructor parses that path back as a simple variable.
 */
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// Used in <see cref="WorkflowMetadata.PublicProperties" />.
	/// </summary>
	public class PublicPropertyTemplate : ICanBePacked
	{
		public PublicPropertyTemplate(string name, VariableUsage variableUsage)
		{
			Arg.ThrowIfNullOrEmpty(name, "name");
			Arg.ThrowIfNull(variableUsage, "variableUsage");
			// Only simple usages are accepted, which lets Resolve treat the result as a
			// SimpleTrinket.
			if (variableUsage.ExpectedType != WorkflowVariable.VariableType.Simple)
				throw new System.ArgumentException("Public property variables must be simple.");
			Name = name;
			VariableUsage = variableUsage;
		}


		public string Name { get; private set; }

		public VariableUsage VariableUsage { get; private set; }


		public SimpleTrinket Resolve(ITrinketSpace trinkets)
		{
			// Unresolved usages and trinkets that are not SimpleTrinket both fall back to
			// StringTrinket.Empty.
			return VariableUsage.ResolveTrinketOrNull(trinkets) as SimpleTrinket
				?? StringTrinket.Empty;
		}


		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPublicPropertyTemplate
			{
				Name = Name,
				Path = VariableUsage.ToString()
			};
		}


		public PublicPropertyTemplate(PackedPublicPropertyTemplate packed, PackingContext packingContext)
		{
			Name = packed.Name;
			// The path is parsed expecting a simple variable, the same type the other constructor
			// requires.
			VariableUsage = VariableUsage.Parse(packed.Path, WorkflowVariable.VariableType.Simple);
		}
	}
}
