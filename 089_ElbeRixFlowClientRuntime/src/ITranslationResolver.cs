/*
 * Turns a multilanguage string into text synchronously, and a localized template string into text
 * asynchronously with a trinket space as context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface ITranslationResolver
    {
        string Translate(SharedMultilanguageString multilanguageString);
        Task<string> Translate(LocalizedTemplateString localizedTemplateString, ITrinketSpace trinketSpace);
    }
}
