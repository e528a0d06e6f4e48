/*
 * Defines a location input step that writes one simple variable. Create resolves the prompt, the
 * failure text and the optional default value to strings against the current trinkets. It then
 * builds a LocationInputItem that also carries AllowFailure. Pack and the packed constructor
 * round-trip the prompt, default, failure text and failure flag through
 * PackedLocationInputItemTemplate, with the inherited state packed as the parent.
 */
using System;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class LocationInputItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{
		public LocalizedTemplateString Prompt { get; private set; }
		public TemplateString DefaultValue { get; private set; }
        public LocalizedTemplateString FailureText { get; private set; }
		public bool AllowFailure { get; private set; }

		public string Value { get; set; }

	    public LocationInputItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, LocalizedTemplateString failureText, bool allowFailure) : base(outputVariableName)
	    {
	        this.Prompt = prompt;
	        this.DefaultValue = defaultValue;
	        this.FailureText = failureText;
	        this.AllowFailure = allowFailure;
	    }

		/// <summary>
		/// The output is always a new simple variable named after OutputVariableName, whatever the
		/// input holds.
		/// </summary>
		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(this.OutputVariableName);
		}

        internal override InteractionItem Create(Runtime.ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Without a default-value template the initial value is empty; a template overrides it.
            string resolvedDefaultValue = string.Empty;
            string prompt = Prompt.ResolveToString(trinkets, languageCode);
            // The failure text is resolved whether or not AllowFailure is set, so the item
            // receives it in either case.
            string failureText = FailureText.ResolveToString(trinkets, languageCode);
		    if (DefaultValue != null)
		    {
		        // The default is first resolved to a trinket and then converted to a string
		        // trinket, and the location item receives that string.
		        resolvedDefaultValue = DefaultValue.ResolveToTrinket(trinkets).Convert<StringTrinket>().Value;
		    }
		    return new LocationInputItem(this, prompt, resolvedDefaultValue, failureText, AllowFailure, habitat);
		}

	    /// <summary>
	    /// Packs this class's fields, and base.Pack supplies the inherited parent container.
	    /// </summary>
	    public PackingContainer Pack(PackingContext context)
	    {
	        return new PackedLocationInputItemTemplate
            {
                Prompt = context.Pack(Prompt),
                DefaultValue = context.Pack(DefaultValue),
                AllowFailure = AllowFailure,
                FailureText = context.Pack(FailureText)
            }.WithParent(base.Pack(context));
	    }

	    /// <summary>
	    /// The fields are restored in a different order than Pack writes them, which is harmless
	    /// because each one is read from its own named property.
	    /// </summary>
	    public LocationInputItemTemplate(PackedLocationInputItemTemplate packed, PackingContext context) : base(packed.Parent, context)
	    {
	       this.FailureText = context.Unpack<LocalizedTemplateString>(packed.FailureText);
	       this.AllowFailure = packed.AllowFailure;
	        this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
	        this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
	    }
	}
}
