/*
 * Supplies the logo path by calling a delegate.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
    public class FuncLogoPathProvider : ILogoPathProvider
    {
        public FuncLogoPathProvider(Func<string> func)
        {
            Func = func;
        }

        public Func<string> Func { get; }

        /// <summary>
        /// Runs the delegate on every call, so a changed path is picked up at once.
        /// </summary>
        public string GetPath() => Func();
    }
}
