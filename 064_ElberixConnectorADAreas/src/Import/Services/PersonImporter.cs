/*
 * Reads that semicolon-separated format back, creates one enabled user account per data row in the
 * given container and returns how many it created. The header row decides which field goes to
 * which input property, and columns the header lacks become empty strings.
 */
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Export.Services;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Import.Services;

namespace Elberix.Connector.AD.Areas.Import.Services;

/// <summary>
/// Reads a file <see cref="PersonExporter"/> wrote and creates each row's user (the "Create user
/// account" operation, enabled) in the given container; a failed row stops the import.
/// </summary>
public class PersonImporter : IAssemblyBasedPersonImporter<ADConnectorConfiguration>
{
    public async Task<int> ImportAsync(ADConnectorConfiguration configuration, Stream source, string container, CancellationToken cancellationToken)
    {
        var users = new ActiveDirectoryOperations.UsersV2(ExecutionContext<ADConnectorConfiguration>.GetInternalContext(configuration));
        using var reader = new StreamReader(source);
        var header = Split(await reader.ReadLineAsync(cancellationToken));
        var count = 0;
        // Reading stops at the end of the stream or at the first empty line, so rows after a blank
        // line are not imported.
        for (var line = await reader.ReadLineAsync(cancellationToken); !string.IsNullOrEmpty(line); line = await reader.ReadLineAsync(cancellationToken))
        {
            // Zip pairs header names with fields up to the shorter of the two, so extra fields are
            // dropped; a repeated header name makes ToDictionary throw.
            var row = header.Zip(Split(line)).ToDictionary(p => p.First, p => p.Second);
            string Value(string column) => row.TryGetValue(column, out var value) ? value : "";
            // The file's Mobile column feeds MobilePhone; every other input takes the column of
            // the same name.
            var input = default(ActiveDirectoryOperations.UsersV2.CreateUserAccountInput) with
            {
                LoginName = Value("LoginName"), FirstName = Value("FirstName"), MiddleName = Value("MiddleName"), LastName = Value("LastName"),
                DisplayName = Value("DisplayName"), EmailAddress = Value("EmailAddress"), Title = Value("Title"), Department = Value("Department"),
                Company = Value("Company"), TelephoneNumber = Value("TelephoneNumber"), MobilePhone = Value("Mobile"), Description = Value("Description"),
                Container = container, Enabled = true
            };
            users.CreateUserAccount(input, true);
            count++;
        }
        return count;
    }

    /// <summary>
    /// Splits on ';' outside quotes, and inside quotes a doubled quote yields one quote character:
    /// "a;b";"c""d" gives a;b and c"d.
    /// </summary>
    private static string[] Split(string line)
    {
        var fields = new List<string>();
        var field = new System.Text.StringBuilder();
        var quoted = false;
        for (var i = 0; i < line.Length; i++)
        {
            if (quoted && line[i] == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
            else if (line[i] == '"') quoted = !quoted;
            else if (line[i] == ';' && !quoted) { fields.Add(field.ToString()); field.Clear(); }
            else field.Append(line[i]);
        }
        // The last field has no separator after it, so it is added after the loop; an empty line
        // therefore gives one empty field.
        fields.Add(field.ToString());
        return fields.ToArray();
    }
}
