namespace ElbeRix.Flow.Client.Presenter.Execution
{

    /// <summary>
    /// Resolves the strings again after a language change. Best used if the 
    /// presenter exists together with the view - thus having the same lifetime.
    /// </summary>
    public class SingleTranslationResolver<T> where T : Shared.IStrings
    {
        private T? _strings = default;

        /// <summary>
        /// Resolved lazily and cached until a language change clears it.
        /// </summary>
        public T Strings => _strings ??= _resolver.Resolve<T>();
        private readonly ITranslatedStringsResolver _resolver;

        private readonly bool _strong;

        /// <summary>
        /// You need to manually resubscribe after receiving a translation change if you are
        /// using weak semantics.
        /// </summary>
        public SingleTranslationResolver(ITranslatedStringsResolver resolver, bool strong = false)
        {
            _resolver = resolver;
            _strong = strong;

            // A strong subscription stays in place; a weak one may need Resubscribe after each
            // change.
            if (_strong)
                _resolver.GetStrongReceiver().Subscribe(OnLanguageChange);
            else
                _resolver.GetWeakReceiver().Subscribe(OnLanguageChange);
        }

        public event EventHandler? OnTranslationChange;

        private void OnLanguageChange()
        {
            // Cleared before raising the event so handlers reading Strings get the new language.
            _strings = default;
            OnTranslationChange?.Invoke(this, EventArgs.Empty);
        }

        public void Resubscribe()
        {
            _strings = default;

            // Strong subscriptions are not repeated, which would invoke OnLanguageChange twice.
            if (!_strong)
                _resolver.GetWeakReceiver().Subscribe(OnLanguageChange);
        }
    }
}
