namespace ElbeRix.Flow.Engine.Model.Machine
{
	/// <summary>
	/// Represents a template for generating bundled task parameters.
	/// The template string will be used to generate a string value that the task parameter will have during execution.
	/// </summary>
	public class TaskParameterTemplate : Framework.Serialization.ICanBePacked,
		Framework.Serialization.ITypeConvertable
	{
		/// <summary>
		/// Creates a new bundled task parameter template
		/// </summary>
		/// <param name="parameterName">Name of the task parameter to resolve</param>
		/// <param name="templateString">Template string for the value of the task parameter to resolve</param>
		public TaskParameterTemplate(string parameterName, Text.TemplateString templateString)
		{
			// No null checks are made; a null template string makes Pack throw when it calls
			// ToString.
			ParameterName = parameterName;
			TemplateString = templateString;
		}

		/// <summary>
		/// Name of the task parameter to resolve
		/// </summary>
		public string ParameterName { get; private set; }

		/// <summary>
		/// The template string that will be used during execution to calculate a value for this task parameter
		/// </summary>
		public Text.TemplateString TemplateString { get; private set; }

		/// <inheritdoc />
		public Framework.Serialization.PackingContainer Pack(Framework.Serialization.PackingContext packingContext)
		{
			// The template is packed as its string form; the unpacking constructor parses it back
			// with TemplateString.Parse, so ToString and Parse must round-trip.
			return new Packed.PackedTaskParameterTemplate
			{
				ParameterName = (Framework.Serialization.PackedString)ParameterName,
				TemplateString = (Framework.Serialization.PackedString)TemplateString.ToString()
			};
		}

		/// <summary>
		/// Constructor for packing.
		/// </summary>
		/// <param name="packed">The packed version of a task parameter template</param>
		/// <param name="context">The context to use when unpacking</param>
		public TaskParameterTemplate(Packed.PackedTaskParameterTemplate packed, Framework.Serialization.PackingContext context)
			: this((string)packed.ParameterName,
				ElbeRix.Flow.Engine.Text.TemplateString.Parse((string)packed.TemplateString))
		{ }
	}
}
