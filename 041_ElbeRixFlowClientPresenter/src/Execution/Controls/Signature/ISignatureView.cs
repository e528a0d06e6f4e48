/*
 * View contract for a signature; Started and Update both take an IMaybe factory that
 * asynchronously yields the signature Stream.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
    public interface ISignatureView
    {
        void Initialize(string prompt);

        Task Started(IMaybe<Func<Task<Stream>>> value);

        Task Update(IMaybe<Func<Task<Stream>>> value);
    }
}
