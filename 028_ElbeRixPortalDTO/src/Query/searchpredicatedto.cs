/*
 * One search condition of key, value, operator text and editor type, which can nest further
 * conditions in Predicates to form a tree.
 */
namespace ElbeRix.Portal.DTO.Query
{
    using System.Collections.Generic;

    using ElbeRix.Portal.DAL.Enums;

    public class SearchPredicateDto
    {
        #region Constructors and Destructors

        public SearchPredicateDto()
        {
            // Children start empty, so walking the tree needs no null check.
            Predicates = new List<SearchPredicateDto>();
        }

        #endregion

        #region Public Properties

        public string Key { get; set; }

        public string Value { get; set; }

        public string Operator { get; set; }

        /// <summary>
        /// The editor type.
        /// </summary>
        public EditorType Editor { get; set; }

        public string Logic { get; set; }

        public List<SearchPredicateDto> Predicates { get; set; }

        #endregion
    }
}
