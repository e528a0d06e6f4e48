/*
 * Pairs a parameter name with a TemplateString and packs both as plain strings.
 */
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Machine
{
	[SuppressMessage("ReSharper", "ConvertClosureToMethodGroup")]
	public class TaskParameterTemplate : ICanBePacked
	{
		public TaskParameterTemplate(string parameterName, TemplateString templateString)
		{
			ParameterName = parameterName;
			TemplateString = templateString;
		}

		public string ParameterName { get; private set; }
		public TemplateString TemplateString { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedTaskParameterTemplate
			{
				ParameterName = ParameterName,
				TemplateString = TemplateString.ToString()
			};
		}

		/// <summary>
		/// Restores the template by parsing the text that Pack produced with
		/// TemplateString.ToString, then runs the main constructor. The round trip only works while
		/// Parse accepts that output.
		/// </summary>
		public TaskParameterTemplate(PackedTaskParameterTemplate packed, PackingContext context) : this(packed.ParameterName, TemplateString.Parse(packed.TemplateString))
		{
		}
	}
}
