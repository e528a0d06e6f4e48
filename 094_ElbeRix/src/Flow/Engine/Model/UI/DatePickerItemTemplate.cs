/*
 * Describes a date input item. Create resolves the prompt, picks the initial date and hands both
 * to a new DatePickerItem. Pack and the packed constructor store and restore the prompt, the
 * default value template and AllowEmpty, with the base class's data nested as the parent
 * container.
 */
using System;
using System.Text;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI; 
public class DatePickerItemTemplate: InputInteractionItemTemplate, ICanBePacked
{
    private LocalizedTemplateString prompt;
    private TemplateString defaultValue;
    private DateTime value;
    private bool allowEmpty;

    public DatePickerItemTemplate(String outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, bool allowEmpty) : base(outputVariableName)
    {
        this.Prompt = prompt;
        this.DefaultValue = defaultValue;
        this.AllowEmpty = allowEmpty;
    }

    public LocalizedTemplateString Prompt { get => this.prompt; private set => this.prompt = value; }
    public TemplateString DefaultValue { get => this.defaultValue; private set => this.defaultValue = value; }
    public DateTime Value { get => this.value; set => this.value = value; }
    
    /// <summary>
    /// Whether or not the picker should be initialized without a value set.
    /// </summary>
    public bool AllowEmpty { get => this.allowEmpty; private set => this.allowEmpty = value; }

    /// <summary>
    /// The input collection is not consulted; the result is a simple variable named
    /// OutputVariableName.
    /// </summary>
    public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
    {
        return new SimpleVariable(OutputVariableName);
    }

    internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
    {
        // Starts from today's date at midnight when the picker may not be empty, and from
        // default(DateTime) otherwise. A non-empty default template overrides either value.
        DateTime dv = !AllowEmpty ? DateTime.Now.Date : default;
        String promptStr = this.Prompt.ResolveToString(trinkets, languageCode);
        try
        {
            // A null or empty default template leaves the starting value in place.
            if (DefaultValue != null && !DefaultValue.IsEmpty)
            {
                // If the resolved default cannot be converted to a date, the
                // TrinketConversionException is swallowed and dv keeps its starting value, for
                // example today's date when AllowEmpty is false. Exceptions of other types are not
                // caught here.
                dv = DefaultValue.ResolveToTrinket(trinkets).Convert<DateTimeTrinket>().Value;
            }
            else if (AllowEmpty)
            {
                dv = default;
            }
        }
        catch (TrinketConversionException)
        {
        }

        return new DatePickerItem(this, promptStr, dv, habitat);
    }

    public PackingContainer Pack(PackingContext context)
    {
        return new PackedDatePickerItemTemplate
        {
            Prompt = context.Pack(this.Prompt),
            DefaultValue = context.Pack(this.DefaultValue),
            AllowEmpty = this.AllowEmpty,
        }.WithParent(base.Pack(context));
    }

    public DatePickerItemTemplate(PackedDatePickerItemTemplate packed, PackingContext context) : base(packed.Parent, context)
    {
        Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
        DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
        AllowEmpty = packed.AllowEmpty;
    }
}
