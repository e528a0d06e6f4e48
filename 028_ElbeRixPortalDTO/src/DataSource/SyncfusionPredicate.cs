/*
 * A filter condition in text form, with field, operator and value plus flags for case and accent
 * handling. Predicates nests further conditions of the same type, alongside a Condition string.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.DataSource
{
    public class SyncfusionPredicate
    {
        public string Field { get; set; }
        public bool IgnoreCase { get; set; }
        public bool IgnoreAccent { get; set; }
        public bool IsComplex { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public List<SyncfusionPredicate> Predicates { get; set; }
        public string Condition { get; set; }

        /// <summary>
        /// The list is created here so nested conditions can be added without a null check.
        /// </summary>
        public SyncfusionPredicate()
        {
            Predicates = new List<SyncfusionPredicate>();
        }
    }
}
