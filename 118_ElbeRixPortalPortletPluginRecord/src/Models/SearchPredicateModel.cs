/*
 * One node of a search condition tree: a key, an operator, a value, an editor type and the logic
 * that joins it to other conditions, with child conditions nested below.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Models
{
    public class SearchPredicateModel
    {
        #region Properties

        public string Key { get; set; }

        public string Value { get; set; }

        public string Operator { get; set; }

        public EditorType Editor { get; set; }

        public string Logic { get; set; }

        public List<SearchPredicateModel> Predicates { get; set; }

        #endregion

        #region Constructor

        public SearchPredicateModel()
        {
            // An empty list ends the controller's recursive mapping at leaf conditions.
            Predicates = new List<SearchPredicateModel>();
        }

        #endregion
    }
}
