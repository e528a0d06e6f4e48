/*
 * Adapts a TemplateString to IResolver<Trinket>: it reports which of the template's symbols the
 * given space holds and resolves through ResolveToTrinket, so a single expression keeps its value
 * type and composite text becomes a string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Text
{
    public class TemplateStringResolver : IResolver<Trinket>
    {
        private readonly TemplateString _templateString;

        public TemplateStringResolver(TemplateString templateString)
        {
            _templateString = templateString;
        }

        public IEnumerable<string> RequiredSymbols(ITrinketSpace space)
        {
            // Symbols the space does not contain are dropped, not reported.
            return _templateString.AllSymbols.Where(space.Contains);
        }

        public ValueTask<Trinket> Resolve(ITrinketSpace trinketSpace)
        {
            return _templateString.ResolveToTrinket(trinketSpace);
        }
    }
}
