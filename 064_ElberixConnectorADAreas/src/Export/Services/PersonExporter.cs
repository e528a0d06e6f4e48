/*
 * Exports the directory's users as semicolon-separated text with a header row and returns the
 * number of users written. The column names double as property names of the user detail type,
 * whose values are read by reflection.
 */
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Export.Services;

namespace Elberix.Connector.AD.Areas.Export.Services;

/// <summary>
/// Writes the directory's users (the "Get users" operation) as CSV: a header row of
/// <see cref="Columns"/>, then one row a user, fields separated by ';' and quoted.
/// </summary>
public class PersonExporter : IAssemblyBasedPersonExporter
{
    internal static readonly string[] Columns = { "LoginName", "FirstName", "MiddleName", "LastName", "DisplayName", "EmailAddress", "Title", "Department", "Company", "TelephoneNumber", "Mobile", "Description" };

    public async Task<int> ExportAsync(CoreConnectorConfigurationBase configuration, Stream target, CancellationToken cancellationToken)
    {
        var context = ExecutionContext<ADConnectorConfiguration>.GetInternalContext((ADConnectorConfiguration)configuration);
        var result = new ActiveDirectoryOperations.UsersV2(context).GetUsers(true);
        // leaveOpen keeps the caller's stream usable after the writer is disposed and flushed.
        await using var writer = new StreamWriter(target, leaveOpen: true);
        await writer.WriteLineAsync(string.Join(";", Columns));
        foreach (var user in result.Results)
        {
            // Every column must name a property of ADUserDetail, or the null-forgiving GetProperty
            // result makes GetValue throw; values that are null or not strings become empty
            // fields.
            var values = Columns.Select(c => typeof(Operations.ModelV2.ADUserDetail).GetProperty(c)!.GetValue(user) as string ?? "");
            // Each field is quoted and its inner quotes are doubled: Ann "Jo" Lee becomes "Ann
            // ""Jo"" Lee".
            await writer.WriteLineAsync(string.Join(";", values.Select(v => "\"" + v.Replace("\"", "\"\"") + "\"")));
        }
        return result.Results.Count;
    }
}
