/*
 * Fetches branding: the logo goes to a caller-supplied stream writer with a success flag, and the
 * theme comes back as a maybe value.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IBrandingThemeDownloader
    {
        Task<bool> TryDownloadLogo(Action<Stream> writer);

        Task<IMaybe<SharedTheme>> DownloadTheme();
    }
}
