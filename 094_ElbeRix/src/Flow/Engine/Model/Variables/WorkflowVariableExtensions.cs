/*
 * Tests and casts workflow variables by kind, and rebinds derived complex variables to another
 * type space.
 */
namespace ElbeRix.Flow.Engine.Model.Variables
{
  public static class WorkflowVariableExtensions
  {
    public static ComplexVariable InTypeSpace<T>(this T self, ITypeSpace typeSpace) where T : ComplexVariable
    {
      // Only derived contents are rebound, building a same-named variable over
      // DerivedComplexContents for the given type space: a TableVariable when the type is Table,
      // otherwise a RecordVariable. Any other variable comes back as the same object.
      if (self.ComplexContents.IsDerived())
        {
          var complexContents = new DerivedComplexContents(typeSpace, self.ComplexContents.AsDerived().Name);
          if (self.Type == WorkflowVariable.VariableType.Table) return new TableVariable(self.Name, complexContents);
          else return new RecordVariable(self.Name, complexContents);
        }

      else return self;
    }

    public static bool IsSimple(this WorkflowVariable variable)
    {
      return variable is SimpleVariable;
    }

    public static SimpleVariable AsSimple(this WorkflowVariable variable)
    {
      // Uses 'as', so a variable of another kind gives null rather than an exception; pair each As
      // method with its matching Is check.
      return variable as SimpleVariable;
    }

    public static bool IsRecord(this WorkflowVariable variable)
    {
      return variable is RecordVariable;
    }

    public static RecordVariable AsRecord(this WorkflowVariable variable)
    {
      return variable as RecordVariable;
    }

    public static bool IsTable(this WorkflowVariable variable)
    {
      return variable is TableVariable;
    }

    public static TableVariable AsTable(this WorkflowVariable variable)
    {
      return variable as TableVariable;
    }

    public static bool IsComplex(this WorkflowVariable variable)
    {
      return variable is ComplexVariable;
    }

    public static ComplexVariable AsComplex(this WorkflowVariable variable)
    {
      return variable as ComplexVariable;
    }

    public static bool IsTuple(this WorkflowVariable variable)
    {
      return variable is TupleVariable;
    }

    public static TupleVariable AsTuple(this WorkflowVariable variable)
    {
      return variable as TupleVariable;
    }
  }
}
