/*
 * Checks search keys and values before they are used in queries, throwing a plain Exception at the
 * first invalid part.
 */
namespace ElbeRix.Portal.Services.Query.Security;

using System;
using System.Globalization;
using System.Text.RegularExpressions;

using ElbeRix.Portal.DTO.DataSource;

public class QuerySecurityService
{
    /// <summary>
    /// Accepts an optional leading $ and then an identifier of letters, digits and underscores,
    /// whose first character may also be $. Since ValidateKey strips double quotes first,
    /// "Order_Id" passes while a-b and 1abc fail.
    /// </summary>
    private static readonly Regex VariableNamePattern = new Regex("^\\$?[\\$a-zA-Z_][_a-zA-Z0-9]*$", RegexOptions.Compiled);

    private void SearchValueIsNumeric(string s)
    {
        foreach (var c in s)
        {
            // Only digits, '.' and ',' are allowed, so signs, spaces and exponents fail while an
            // empty string passes.
            if (!char.IsDigit(c) && c != '.' && c != ',') throw(new Exception("Search value is not a valid number"));
        }
    }

    private void SearchValueIsDateTime(string s)
    {
        bool valid;
        try
        {
            const string format = "yyyy-MM-ddTHH:mm:ss";
            // A value is valid when DateTimeOffset.Parse, which uses the current culture, accepts
            // it and its invariant yyyy-MM-ddTHH:mm:ss form parses back; any exception counts as
            // invalid.
            valid = DateTime.TryParseExact(DateTimeOffset.Parse(s).ToString(format, CultureInfo.InvariantCulture), format,
                DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.None, out var _);
        }
        catch
        {
            valid = false;
        }

        if (!valid) throw(new Exception("Search value is not a valid date time"));
    }

    public void ValidateKey(string key)
    {
        if (String.IsNullOrEmpty(key)) return;
        var variable = key.Replace("\"", "");
        if (!VariableNamePattern.IsMatch(variable))  throw (new Exception("Invalid column name"));
    }

    public void ValidateSearchPredicate(SearchPredicateDto searchPredicate)
    {
        ValidateKey(searchPredicate.Key);

        // Editors other than the numeric and date ones get only the key check.
        switch (searchPredicate.Editor)
        {
            case EditorType.NumericDecimal:
            case EditorType.NumericInteger:
            {
                // Null-or-empty style operators carry no value to check, so the predicate is
                // accepted without looking at Value.
                if (IsNullOrEmptyCheck(searchPredicate.Operator)) return;
                SearchValueIsNumeric(searchPredicate.Value);
                break;
            }
            case EditorType.Date:
            case EditorType.DateTime:
            case EditorType.Time:
            {
                if (IsNullOrEmptyCheck(searchPredicate.Operator)) return;
                SearchValueIsDateTime(searchPredicate.Value);
                break;
            }
        }
    }

    private bool IsNullOrEmptyCheck(SearchOperator op)
    {
        return op == SearchOperator.IsEmpty || op == SearchOperator.IsNull || op == SearchOperator.IsBlank || op == SearchOperator.Undefined;
    }
}
