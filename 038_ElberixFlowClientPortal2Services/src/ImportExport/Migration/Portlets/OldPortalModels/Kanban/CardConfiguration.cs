/*
 * Describes a kanban card as a header row and four data rows, each a CardDataRow with a code, a
 * label and a text. The constructor sets all five rows to null, so code reading a card must allow
 * for any row being absent.
 */
using System;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Kanban;

public class CardConfiguration
{    
    public CardDataRow DataRowHeader { get; set; }
    public CardDataRow DataRowOne { get; set; }
    public CardDataRow DataRowTwo { get; set; }
    public CardDataRow DataRowThree { get; set; }
    public CardDataRow DataRowFour { get; set; }

    public CardConfiguration()
    {
        DataRowHeader = null;
        DataRowOne = null;
        DataRowTwo = null;
        DataRowThree = null;
        DataRowFour = null;
    }
}

public class CardDataRow
{
    public Guid Code { get; set; }
    public string Label { get; set; }
    public string Text { get; set; }
}
