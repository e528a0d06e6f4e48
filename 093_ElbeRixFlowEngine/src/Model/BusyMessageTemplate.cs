/*
 * Holds a single TemplateString message and reports the variable names that message uses by asking
 * the template itself; it implements ITypeConvertable.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model;

public class BusyMessageTemplate : ITypeConvertable
{
    public TemplateString Message { get; }

    public BusyMessageTemplate(TemplateString message)
    {
        Message = message;
    }

    public IEnumerable<string> GetNamesOfUsedVariables()
    {
        return Message.GetNamesOfUsedVariables();
    }
}
