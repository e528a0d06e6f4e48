/*
 * Picks one image, one file or several files, filtering files by allowed suffixes; every result is
 * an IMaybe, with several files as a List.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public interface IFilePicker
    {
        Task<IMaybe<FileInputData>> SelectImage();
        Task<IMaybe<FileInputData>> SelectFile(IEnumerable<string> allowedSuffixes);
        Task<IMaybe<List<FileInputData>>> SelectFiles(IEnumerable<string> allowedSuffixes);
    }
}
