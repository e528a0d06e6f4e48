/*
 * Describes one language: its code, display name and whether it is the system language.
 */
namespace ElbeRix.Flow.Client.Presenter.Languages;

public record LanguageModel(string Code, string Name, bool SystemLanguage);
