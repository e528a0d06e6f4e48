/*
 * Defines the camera view: Initialize receives the strings, prompt, camera availability and
 * processing flag; UpdateValue and Started receive an IMaybe of a factory that opens the Stream
 * through a Task, so content is opened only when the view invokes it; UpdateProcess toggles the
 * busy state.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public interface ICameraView
    {
        void Initialize(ICameraStrings strings, string prompt, bool canUseCamera, bool processing);

        Task UpdateValue(FileInputData data, IMaybe<Func<Task<Stream>>> fileStream);
        void UpdateProcess(bool busy);
        Task Started(IMaybe<Func<Task<Stream>>> value);
    }
}
