/*
 * Sends a camera input prompt to the web client and, on the way back, stores the first uploaded
 * file on the item through its filing assistant. MapTo returns without changing anything when
 * either object has the wrong type or no file arrived, and it blocks until the asynchronous file
 * creation has finished.
 */
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems
{
    public class CameraInputItemMapper : IMapper<InteractionItem, WebBaseControl>
    {
        private const string type = "cameraInput";
        
        public bool ShouldMapFrom(InteractionItem from)
        {
            return from is CameraInputItem;
        }

        public bool ShouldMapTo(WebBaseControl to)
        {
            return to is CameraInputControl;
        }

        public WebBaseControl MapFrom(InteractionItem from)
        {
            var cameraInput = (CameraInputItem) from;

            return new CameraInputControl
            {
                Prompt = cameraInput.Prompt,
                Type = type
            };
        }

        public void MapTo(WebBaseControl from, InteractionItem to)
        {
            if (!(from is CameraInputControl webCameraInput))
            {
                return;
            }

            if (!(to is CameraInputItem cameraInput))
            {
                return;
            }
            
            // Only the first file reference is used; any others are ignored.
            var fileReference = webCameraInput.FileReferences?.FirstOrDefault();

            if (fileReference?.File == null)
            {
                return;
            }

            // Task.Run followed by GetResult runs the asynchronous CreateFile on the thread pool
            // and waits for it, keeping MapTo synchronous; a failure inside rethrows here as the
            // original exception.
            cameraInput.Value = Task.Run(() => cameraInput.FilingAssistant.CreateFile(fileReference.Name, async s =>
            {
                await fileReference.File.CopyToAsync(s);
            })).GetAwaiter().GetResult();
        }
    }
}
