/*
 * Input variable description holding a name, a variable type and nested child variables, so the
 * variables form a tree.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalInputVariableModel
    {
        public string Name { get; set; }
        public SharedPortalVariableType VariableType { get; set; }
        public IEnumerable<SharedPortalInputVariableModel> Children { get; set; }
    }
}
