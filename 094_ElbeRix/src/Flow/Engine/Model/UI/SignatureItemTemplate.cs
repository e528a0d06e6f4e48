using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.WorkflowSources;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// A template for showing a form that lets the user sign with a touchscreen.
    /// </summary>
    public class SignatureItemTemplate : InputInteractionItemTemplate, ICanBePacked
    {
        #region Storage

        private LocalizedTemplateString prompt;

        #endregion

        #region Public Interface

        /// <summary>
        /// Initializes a new <see cref="SignatureItemTemplate" />.
        /// </summary>
        /// <param name="outputVariableName">The name of the output variable the input binds to.</param>
        /// <param name="prompt">The prompt shown to the user, with template parameters.</param>
        public SignatureItemTemplate(string outputVariableName, LocalizedTemplateString prompt)
            : base(outputVariableName)
        {
            // A missing prompt becomes an empty localized template, so Create and Pack never see a
            // null prompt.
            Prompt = prompt ?? LocalizedTemplateString.Empty;
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            return new SignatureItem(this, Prompt.ResolveToString(trinkets, languageCode), habitat);
        }

        /// <summary>
        /// Gets the prompt shown to the user, with template parameters.
        /// </summary>
        public LocalizedTemplateString Prompt
        {
            get { return this.prompt; }
            private set { this.prompt = value; }
        }

        /// <summary>
        /// Gets the value of the variable that this input binds to.
        /// </summary>
        /// <param name="input">The input variables which have already been delcared.</param>
        /// <returns>The value of the variable that this input binds to.</returns>
        public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
        {
            // The signature is stored as one simple variable named after the output variable; the
            // already declared inputs are not consulted.
            return new SimpleVariable(OutputVariableName);
        }

        #endregion

        #region ICanBePacked Members

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Only the prompt is packed at this level; the output variable name travels in the
            // base part through WithParent.
            return new PackedSignatureItemTemplate
            {
                Prompt = packingContext.Pack(Prompt)
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// The packed constructor is private; callers go through Unpack so every packed signature
        /// is rebuilt the same way.
        /// </summary>
        private SignatureItemTemplate(PackedSignatureItemTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            // The base part is restored first by the base constructor from the packed parent, then
            // only the prompt is read here.
            this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
        }

        /// <summary>
        /// Initializes a new <see cref="SignatureItemTemplate" /> from it's packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public static SignatureItemTemplate Unpack(PackedSignatureItemTemplate packed, PackingContext context)
        {
            return new SignatureItemTemplate(packed, context);
        }
        #endregion
    }
}
