using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    /// <summary>
    /// An empty result and a null result both mean success.
    /// </summary>
    public interface IInstallable
    {
        /// <summary>
        ///     Installs plugin. Returned object should be either null or empty list or contain list of failed elements.
        /// </summary>
        /// <returns>If installation failed list of errors or null or empty list.</returns>
        IList<IError> Install();
    }
}
