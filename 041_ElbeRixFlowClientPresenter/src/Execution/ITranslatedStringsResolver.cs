/*
 * Holds the current translation, resolves strings interfaces against it, and exposes weak and
 * strong receivers and the language code.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface ITranslatedStringsResolver
{
    void SetNewTranslation(Translations translation);

    T Resolve<T>() where T : IStrings;

    WeakReceiver GetWeakReceiver();

    Receiver GetStrongReceiver();

    string GetCurrentLanguageCode();
}
