/*
 * Carries one Text and Value pair, both plain strings.
 */
namespace ElbeRix.Portal.DTO.Lov
{
    public class LovQueryResultDto
    {
        public string Text { get; set; }

        public string Value { get; set; }
    }
}
