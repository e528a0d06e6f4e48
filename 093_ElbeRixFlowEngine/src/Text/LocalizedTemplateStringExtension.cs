using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Text;

public static class LocalizedTemplateStringExtension
{
    /// <summary>
    /// Returns a list of all unique used references to variables in a <see cref="LocalizedTemplateString"/> regardless
    /// of what translation is used.
    /// </summary>
    public static IEnumerable<string> GetNamesOfUsedVariables(this LocalizedTemplateString? localizedTemplateString)
    {
        // Only the default translation is inspected, so the symbols are assumed to be the same in
        // every translation; a null template yields an empty sequence.
        return localizedTemplateString?.GetTranslationOrDefault().AllSymbols ?? [];
    }

    public static bool IsEmpty(this LocalizedTemplateString? localizedTemplateString)
    {
        // Null counts as empty; otherwise emptiness is judged by the default translation alone.
        return localizedTemplateString == null || localizedTemplateString.GetTranslationOrDefault().IsEmpty;
    }
}
