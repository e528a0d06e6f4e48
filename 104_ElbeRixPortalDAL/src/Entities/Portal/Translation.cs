/*
 * Translation entity: an original value identified by Code and optionally a ParentCode, with a
 * Context and a TranslationType. Its TranslationValue entries hold the values for each language.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Translation : Entity<int>
    {
        public virtual string Code { get; set; }
        public virtual string ParentCode { get; set; }
        public virtual string OriginalValue { get; set; }
        public virtual string Context { get; set; }
        public virtual Enums.TranslationType TranslationType { get; set; }

        public virtual IList<TranslationValue> TranslationValues { get; set; }

        public Translation()
        {
        }
    }
}
