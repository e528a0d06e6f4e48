/*
 * Plain data holders for a translation entry, identified by Code and ParentCode, with per-language
 * values in TranslationValues.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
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
        /// Both properties are virtual, so a derived class may override them.
        /// </summary>
        public virtual string Language { get; set; }
        public virtual string Value { get; set; }
    }
}
