/*
 * One key and value row inside LovExecutionResultDto.Results.
 */
namespace Elberix.Flow.Client.Portal2.Dto;

public class LovExecutionRowDto
{
    public string Key { get; set; }
    public string Value { get; set; }
}
