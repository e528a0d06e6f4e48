namespace Elberix.Flow.Client.Portal2.Plugins.Common
{
    /// <summary>
    /// Values of ColorRule.Operator. They share the numbering of the filter operators (1 is
    /// equality), which is also what the Portal v1 migration maps the old rule functions to.
    /// </summary>
    public enum ColorRuleOperator
    {
        Equal = 1
    }
}
