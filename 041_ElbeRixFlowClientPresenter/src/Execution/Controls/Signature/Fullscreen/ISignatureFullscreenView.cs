/*
 * Full-screen signature view: clearing, initializing with prompt and clear texts, and starting
 * with an optional async stream supplier.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;

public interface ISignatureFullscreenView
{
    void Clear();
    void Initialize(string prompt, string clear);
    Task Started(ElbeRix.Framework.Util.IMaybe<Func<Task<Stream>>> value);
}
