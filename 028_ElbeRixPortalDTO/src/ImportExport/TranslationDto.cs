/*
 * A translatable text with its code, parent code, original value, context and type number, holding
 * one value per language in TranslationValues, which stays null until assigned.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.ImportExport
{
    public class TranslationDto
    {
        public string Code { get; set; }
        public string ParentCode { get; set; }
        public string OriginalValue { get; set; }
        public string Context { get; set; }
        public int TranslationType { get; set; }
        public List<TranslationValueDto> TranslationValues { get; set; }
    }

    public class TranslationValueDto
    {
        /// <summary>
        /// Virtual, so derived types may override how language and value are stored.
        /// </summary>
        public virtual string Language { get; set; }
        public virtual string Value { get; set; }
    }
}
