/*
 * Search condition with key, value, operator and editor, whose Predicates list holds child
 * conditions of the same type, so conditions form a tree. The list starts empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class SearchPredicateModel
    {
        public SearchPredicateModel()
        {
            Predicates = new List<SearchPredicateModel>();
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public string Operator { get; set; }
        public string Editor { get; set; }

        public string Logic { get; set; }
        public List<SearchPredicateModel> Predicates { get; set; }
    }
}
