/*
 * A named group of record view entries. A new group starts with an empty name and an empty entry
 * list rather than null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Plugins.RecordView;

public class RecordViewGroup
{
    public string Name { get; set; }

    public string TranslationKey { get; set; }

    public List<RecordView> RecordViews { get; set; }

    public RecordViewGroup()
    {
        Name        = string.Empty;
        RecordViews = new List<RecordView>();
    }
}
