/*
 * InboxItemConfiguration is an immutable set of settings for an inbox item. It holds a variable
 * usage used as the item key and templates for the title, description, priority flag and
 * timestamp. The title and description are localized templates, while the priority and timestamp
 * use plain templates.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class InboxItemConfiguration : ITypeConvertable
    {
        public InboxItemConfiguration(VariableUsage itemKey,
            LocalizedTemplateString titleTemplate,
            LocalizedTemplateString descriptionTemplate,
            TemplateString isPriorityTemplate,
            TemplateString timestampTemplate)
        {
            ItemKey = itemKey;
            TitleTemplate = titleTemplate;
            DescriptionTemplate = descriptionTemplate;
            IsPriorityTemplate = isPriorityTemplate;
            TimestampTemplate = timestampTemplate;
        }

        public VariableUsage ItemKey { get; }
        public LocalizedTemplateString TitleTemplate { get; }
        public LocalizedTemplateString DescriptionTemplate { get; }
        public TemplateString IsPriorityTemplate { get; }
        public TemplateString TimestampTemplate { get; }
    }
}
