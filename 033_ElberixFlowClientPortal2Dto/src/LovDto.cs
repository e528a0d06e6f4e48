/*
 * Adds an optional configuration, a key and a value to the base Lov fields.
 */
namespace Elberix.Flow.Client.Portal2.Dto;

public class LovDto : LovBaseDto
{
    public string? Configuration { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
}
