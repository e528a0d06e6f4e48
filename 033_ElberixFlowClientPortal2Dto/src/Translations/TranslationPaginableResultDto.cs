/*
 * Holds a page of translation rows; Count is set separately from Result, and Result starts as an
 * empty list.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Dto.Translations;

public class TranslationPaginableResultDto
{
    public int Count { get; set; }
    public List<RowDto> Result { get; set; }
        
    public TranslationPaginableResultDto()
    {
        Result = new List<RowDto>();
    }
}
