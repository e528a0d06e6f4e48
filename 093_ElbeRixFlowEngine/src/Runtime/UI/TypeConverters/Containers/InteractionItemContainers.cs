/*
 * Holder classes that take every value through their constructor and expose it through properties
 * that cannot be set from outside. A derived item points to the container of its base through
 * Parent, for example VerbSubTaskContainer to SubTaskContainer, in the same pattern as the packed
 * classes such as PackedVerbSubTask building on PackedSubTask. Sequences are stored as the
 * references that were passed in, not copied. The text and time picker holders also carry an
 * InitialValue that their packed forms lack.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
	/// <summary>
	/// Internal holder for static text. Its base item container is kept in Parent.
	/// </summary>
	internal class StaticTextItemContainer
	{
		public StaticTextItemContainer(string text, InteractionItemContainer parent)
		{
			Text = text;
			Parent = parent;
		}

		public string             Text   { get; private set; }
		public InteractionItemContainer Parent { get; private set; }
	}

	/// <summary>
	/// Holds the common sub-task data with Guid ids; the packed form keeps these ids as strings.
	/// </summary>
	public class SubTaskContainer
	{
		public SubTaskContainer(System.Guid workflowVersion, string iconString, System.Guid identity, string text, System.Collections.Generic.IEnumerable<System.Guid> startedExecutionIdentities, VariableMappingCollection startVariableMappings)
		{
			WorkflowVersion             = workflowVersion;
			IconString                  = iconString;
			Identity                    = identity;
			Text                        = text;
			// Only the reference is stored, so a lazy sequence runs again each time it is
			// enumerated, and changes to the source list show through.
			StartedExecutionIdentities  = startedExecutionIdentities;
			StartVariableMappings       = startVariableMappings;
		}
        public System.Guid                        WorkflowVersion            { get; private set; }
        public string                             IconString                 { get; private set; }
        public System.Guid                        Identity                   { get; private set; }
        public string                             Text                       { get; private set; }
        public System.Collections.Generic.IEnumerable<System.Guid>       StartedExecutionIdentities { get; private set; }
        public VariableMappingCollection          StartVariableMappings      { get; private set; }
	}

	/// <summary>
	/// Holds the sub-tasks of a list item, with the multi-input item container as its parent.
	/// </summary>
	public class SubTaskListItemContainer
	{
		public SubTaskListItemContainer(System.Collections.Generic.IEnumerable<SubTask> subTasks, MultiInputInteractionItemContainer parent)
		{
			// The sub-task sequence is kept as passed, not copied.
			SubTasks   = subTasks;
			Parent     = parent;
		}

		public System.Collections.Generic.IEnumerable<SubTask> SubTasks   { get; private set; }
		public MultiInputInteractionItemContainer    Parent     { get; private set; }
	}

	/// <summary>
	/// Holds prompt, current value and initial value of a text input, with the input item container
	/// as its parent.
	/// </summary>
	public class TextInputItemContainer
	{
		public TextInputItemContainer(string prompt, string value, string initialValue, InputInteractionItemContainer parent)
		{
			Prompt     = prompt;
			Value      = value;
			InitialValue = initialValue;
			Parent     = parent;
		}

		public string                   Prompt   { get; private set; }
		public string                   Value    { get; private set; }
		/// <summary>
		/// Get-only auto-property, so the constructor is the only place it can be set; the other
		/// properties have private setters and could in principle be set from inside the class.
		/// </summary>
		public string                   InitialValue { get; }
		public InputInteractionItemContainer  Parent   { get; private set; }
	}

    /// <summary>
    /// Internal holder for a time picker: value, initial value, prompt, empty-allowed flag and its
    /// input item parent.
    /// </summary>
    internal class TimePickerItemContainer
	{
		/// <summary>
		/// The value comes before the prompt in this parameter list, unlike TextInputItemContainer.
		/// </summary>
		public TimePickerItemContainer(string value, string initialValue, string prompt, bool allowEmpty, InputInteractionItemContainer parent)
		{
			Value      = value;
			InitialValue = initialValue;
			Prompt     = prompt;
			AllowEmpty = allowEmpty;
			Parent     = parent;
		}

		public string                   Value      { get; private set; }
		public string                   InitialValue { get; private set; }
		public string                   Prompt     { get; private set; }
		public bool                     AllowEmpty { get; private set; }
		public InputInteractionItemContainer  Parent     { get; private set; }
	}

	/// <summary>
	/// Holds a verb sub-task's pills, output variables, invoke flags and result trinkets, with
	/// SubTaskContainer as its parent.
	/// </summary>
	public class VerbSubTaskContainer
	{
		public VerbSubTaskContainer(
			System.Collections.Generic.IEnumerable<ElbeRix.Flow.Engine.Text.TemplateString> pillTemplates,
			System.Collections.Generic.IEnumerable<string> pills,
			ElbeRix.Flow.Engine.Model.Variables.WorkflowVariableCollection workflowOutputVariables,
			string outputVariableName,
			bool allowMultipleInvokes,
			bool invoked,
			System.Collections.Generic.IEnumerable<ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket> resultTrinkets,
			SubTaskContainer parent
		)
		{
			// Every argument is stored as given: sequences are not copied and nulls are not
			// checked, so later readers see exactly what the caller passed.
			PillTemplates         = pillTemplates;
			Pills                 = pills;
			WorkflowOutputVariables = workflowOutputVariables;
			OutputVariableName       = outputVariableName;
			AllowMultipleInvokes   = allowMultipleInvokes;
			Invoked              = invoked;
			ResultTrinkets         = resultTrinkets;
			Parent                = parent;
		}

		public System.Collections.Generic.IEnumerable<ElbeRix.Flow.Engine.Text.TemplateString> PillTemplates          { get; private set; }
		public System.Collections.Generic.IEnumerable<string>           Pills                 { get; private set; }
		/// <summary>
		/// A WorkflowVariableCollection here, whereas PackedVerbSubTask keeps
		/// WorkflowOutputVariables as a single string.
		/// </summary>
		public ElbeRix.Flow.Engine.Model.Variables.WorkflowVariableCollection WorkflowOutputVariables  { get; private set; }
		public string                                   OutputVariableName        { get; private set; }
		public bool                                           AllowMultipleInvokes    { get; private set; }
		public bool                                           Invoked                { get; private set; }
		public System.Collections.Generic.IEnumerable<ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket> ResultTrinkets         { get; private set; }
		public SubTaskContainer                               Parent                 { get; private set; }
	}
}
