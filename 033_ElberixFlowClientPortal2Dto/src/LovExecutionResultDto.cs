/*
 * Holds a Lov execution's result rows under a Guid id; the constructor starts Results as an empty
 * list.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto;

public class LovExecutionResultDto
{
    public Guid Id { get; set; }
    public List<LovExecutionRowDto> Results { get; set; }

    public LovExecutionResultDto()
    {
        Results = new List<LovExecutionRowDto>();
    }
}
