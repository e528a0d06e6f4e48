/*
 * Supplies the script screen's data: the current and default expressions, the title and the type
 * checker as ValueTasks, plus the started execution id as an IMaybe.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public interface IScriptQuerist
{
    IMaybe<global::Client.Glossary.ExecutionId> ExecutionIdOfStartedApplication();

    ValueTask<string> Expression();

    ValueTask<string> GetDefaultExpression();

    ValueTask<string> Title();

    ValueTask<IScriptTypeChecker> GetChecker();
}
