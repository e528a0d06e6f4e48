namespace ElbeRix.Portal.DTO.Translation
{
    /// <summary>
    /// Base class for translation values
    /// </summary>
    public class TranslationValueDto
    {
        /// <summary>
        /// TraDB identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Language code
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Translation value
        /// </summary>
        public string Value { get; set; }
    }
}
