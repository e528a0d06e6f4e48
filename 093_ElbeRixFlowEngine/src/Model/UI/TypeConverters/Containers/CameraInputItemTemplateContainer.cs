/*
 * Carries the localized prompt of a camera input item together with its parent input container;
 * both are set once by the constructor and are read-only afterwards.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class CameraInputItemTemplateContainer
    {
        public CameraInputItemTemplateContainer(
            LocalizedTemplateString prompt,
            InputInteractionItemTemplateContainer parent
        )
        {
            Prompt = prompt;
            Parent = parent;
        }

        public InputInteractionItemTemplateContainer Parent { get; private set; }
        public LocalizedTemplateString Prompt { get; private set; }
    }
}
