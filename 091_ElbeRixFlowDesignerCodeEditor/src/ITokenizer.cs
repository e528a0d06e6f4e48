/*
 * Contract for turning text into coloured tokens and error ranges, with suggestions to offer at
 * the start.
 */
using System.Collections;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public interface ITokenizer
    {
        TokenizedText Tokenize(string text);
        IEnumerable<AutocompleteListItem> InitialAutocompleteItems { get; }
    }
}
