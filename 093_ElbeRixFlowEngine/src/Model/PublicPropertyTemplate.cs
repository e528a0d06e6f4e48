/*
 * Binds a public property name to a simple workflow variable and resolves its current value from a
 * trinket space. Resolve falls back to an empty string trinket when nothing simple is found.
 * Packing stores the variable usage as a text path, which the packed constructor parses back as a
 * simple variable.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public class PublicPropertyTemplate : ICanBePacked, ITypeConvertable
	{
		public PublicPropertyTemplate(string name, VariableUsage variableUsage)
		{
			Arg.ThrowIfNullOrEmpty(name, nameof(name));
			Arg.ThrowIfNull(variableUsage, nameof(variableUsage));
			// Only simple variables are allowed, because Resolve and the unpacking path both
			// expect a simple value.
			if (variableUsage.ExpectedType != WorkflowVariable.VariableType.Simple) {
				throw new ArgumentException("Public property variables must be simple.");
			}
			Name = name;
			VariableUsage = variableUsage;
		}

		public string Name { get; private set; }

		public VariableUsage VariableUsage { get; private set; }

		public async Task<SimpleTrinket> Resolve(ITrinketSpace trinkets)
		{
			// await binds before as, so a missing trinket or a non-simple one both become
			// StringTrinket.Empty.
			return await VariableUsage.ResolveTrinketOrNull(trinkets) as SimpleTrinket ?? StringTrinket.Empty;
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPublicPropertyTemplate()
			{
				Name = Name,
				Path = VariableUsage.ToString()
			};
		}

		public PublicPropertyTemplate(PackedPublicPropertyTemplate packed, PackingContext packingContext)
		{
			Name = packed.Name;
			// The round trip depends on VariableUsage.Parse accepting the text that ToString
			// produced in Pack.
			VariableUsage = VariableUsage.Parse(packed.Path, WorkflowVariable.VariableType.Simple);
		}
	}
}
