/*
 * Keeps a button item's settings read-only: its localized text, default and always-enabled flags,
 * a visibility condition template, an exit id string and the parent interaction container. All
 * properties are get-only, so the constructor is the only place they are set, and it stores the
 * arguments unchanged and without null checks.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class ButtonItemTemplateContainer
    {
        public ButtonItemTemplateContainer(
            LocalizedTemplateString text,
            bool isDefault,
            bool isAlwaysEnabled,
            TemplateString visibilityCondition,
            string exitId,
            InteractionItemTemplateContainer parent
        )
        {
            this.Text = text;
            IsDefault = isDefault;
            IsAlwaysEnabled = isAlwaysEnabled;
            VisibilityCondition = visibilityCondition;
            ExitId = exitId;
            Parent = parent;
        }

        public LocalizedTemplateString Text { get; }

        public bool IsDefault { get; }

        public bool IsAlwaysEnabled { get; }

        public TemplateString VisibilityCondition { get; }

        public string ExitId { get; }

        public InteractionItemTemplateContainer Parent { get; }
    }
}
