/*
 * Collects the connector, custom property and role tree names a version needs. Union merges two
 * instances into a new one, removing duplicates within each list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerVersionPrerequisites
  {
    public SharedFlowServerVersionPrerequisites(IEnumerable<string> connectors, IEnumerable<string> customProperties, IEnumerable<string> roleTrees)
    {
      Connectors = connectors.ToList();
      RoleTrees = roleTrees.ToList();
      CustomProperties = customProperties.ToList();
    }

    /// <summary>
    /// Unlike Empty(), leaves all three lists null.
    /// </summary>
    public SharedFlowServerVersionPrerequisites()
    {
      
    }

    public static SharedFlowServerVersionPrerequisites Empty()
    {
      return new SharedFlowServerVersionPrerequisites(Enumerable.Empty<string>(), Enumerable.Empty<string>(),
        Enumerable.Empty<string>());
    }

    public SharedFlowServerVersionPrerequisites Union(SharedFlowServerVersionPrerequisites other)
    {
      // Enumerable.Union keeps this object's items first and drops duplicates using default string
      // equality, so [a,b] with [b,c] gives [a,b,c]. Both objects need non-null lists.
      return new SharedFlowServerVersionPrerequisites(Connectors.Union(other.Connectors),
        CustomProperties.Union(other.CustomProperties), RoleTrees.Union(other.RoleTrees));
    }

    public List<string> Connectors { get; set; }
    public List<string> RoleTrees { get; set; }
    public List<string> CustomProperties { get; set; }
  }
}
