/*
 * Connects a camera input item to the presenter's camera control. It exposes the prompt and the
 * stored image, and saves a new image stream as a file through the item's filing assistant. After
 * the file is stored, it reports the change through the value-changed callback.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class CameraBridge : Bridge, ICameraQuerist, ICameraMutator
    {
        private readonly CameraInputItem _item;
        private readonly Action _valueChangedAction;

        public CameraBridge(CameraInputItem item, Action valueChangedAction, IExceptionCatcher exceptionCatcher) :
            base(exceptionCatcher)
        {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        public CameraInstanceId InstanceIdentifier()
        {
            return new CameraInstanceId(_item.Template.Identity.ToString());
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        /// <summary>
        /// Value and GetFileInfo both read _item.Value directly, so callers should check this
        /// first.
        /// </summary>
        public bool HasValue()
        {
            return _item.Value != null;
        }

        public Task<Stream> Value()
        {
            return _item.Value.Read();
        }

        public FileInputData GetFileInfo()
        {
            return new FileInputData() {FileName = _item.Value.Name};
        }
        /// <summary>
        /// The file name is name and extension joined with no separator, so "photo" + ".jpg" gives
        /// "photo.jpg", and the extension must carry its own dot. The new file replaces the item's
        /// value before the change callback fires.
        /// </summary>
        public Task Save(Stream inputStream, FileInputData data)
        {
            return AsyncTask(async () =>
            {
                _item.Value = await _item.FilingAssistant.CreateFile(data.FileName+data.FileExtension, async (stream) =>
                {
                    await inputStream.CopyToAsync(stream);
                    await stream.FlushAsync();
                });
                _valueChangedAction.Invoke();
            });
        }
    }
}
