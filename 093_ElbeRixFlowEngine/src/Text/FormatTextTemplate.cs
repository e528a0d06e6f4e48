/*
 * Immutable holder of a text template plus its font sizing and styling, marked ITypeConvertable so
 * FormatTextTemplateTypeConverter can write it to JSON and read it back.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Text;

public class FormatTextTemplate(
        TemplateString textTemplate,
        FontSizing fontSizing,
        FontStyling fontStyling)
    : ITypeConvertable
{
    public TemplateString TextTemplate { get; } = textTemplate;
    public FontSizing FontSizing { get; } = fontSizing;
    public FontStyling FontStyling { get; } = fontStyling;
}
