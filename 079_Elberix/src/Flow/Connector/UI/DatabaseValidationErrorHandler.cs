/*
 * Finds SQL validation errors relative to a position given as line and column, to support jumping
 * to the current, next or previous error. The error list is passed in once and only read. The
 * current-error lookup checks whether the position falls within an error's span. Next and previous
 * filter candidates through a helper, then sort them and take the nearest. The CanGet methods run
 * the same filters, so callers can test before fetching.
 */
using Elberix.Connector.UI.Database.Validation;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.UI
{
  public class DatabaseValidationErrorHandler
  {
    public DatabaseValidationErrorHandler(List<DataBaseCommandSqlValidationError> dataBaseCommandSqlValidationErrors)
    {
      DataBaseCommandSqlValidationErrors = dataBaseCommandSqlValidationErrors;
    }

    public List<DataBaseCommandSqlValidationError> DataBaseCommandSqlValidationErrors { get; private set; }

    public DataBaseCommandSqlValidationError GetCurrentFrom(int line, int coloumn)
    {
      foreach (var databaseError in DataBaseCommandSqlValidationErrors.Where(error => error.Line == line))
      {
        var startPositionerror = databaseError.Column;
        // The span end is inclusive: an error at column 5 with a 3-character name matches columns
        // 5 through 8.
        var endPositionerror = startPositionerror + databaseError.InvalidColoumnName.Length;
        if (startPositionerror <= coloumn && endPositionerror >= coloumn)
        {
          // take first error that matches
          return databaseError;
        }
      }
      return null;
    }
    public bool CanGetNextFrom(int line, int coloumn)
    {
      return DataBaseCommandSqlValidationErrors.Any() && GetNextMatchingErrors(line, coloumn).Count > 0;
    }

    public DataBaseCommandSqlValidationError GetNextFrom(int line, int coloumn)
    {
      if (DataBaseCommandSqlValidationErrors.Any())
      {
        var nextMatches = GetNextMatchingErrors(line, coloumn);
        if (nextMatches.Any())
        {
          // Sorting by line and then by column picks the closest following error.
          return nextMatches
          .OrderBy(error => error.Line)
          .ThenBy(error => error.Column)
          .First();
        }
      }
      // no errors or no match
      return null;
    }

    private List<DataBaseCommandSqlValidationError> GetNextMatchingErrors(int line, int coloumn)
    {
      var matchingErrors = DataBaseCommandSqlValidationErrors.Where(error => error.Line >= line);
      var nextMatches = new List<DataBaseCommandSqlValidationError>();
      foreach (var error in matchingErrors)
      {
        if (error.Column > coloumn)
        {
          nextMatches.Add(error);
        }
        else if (error.Line > line)
        {
          nextMatches.Add(error);
        }
      }

      return nextMatches;
    }

    public bool CanGetPreviousFrom(int line, int coloumn)
    {
      return DataBaseCommandSqlValidationErrors.Any() && GetPrevMatchingErrors(line, coloumn).Count > 0;
    }

    public DataBaseCommandSqlValidationError GetPreviousFrom(int line, int coloumn)
    {
      if (DataBaseCommandSqlValidationErrors.Any())
      {
        var nextMatches = GetPrevMatchingErrors(line, coloumn);
        if (nextMatches.Any())
        {
          // Descending order yields the nearest preceding error.
          return nextMatches
          .OrderByDescending(error => error.Line)
          .ThenByDescending(error => error.Column)
          .First();
        }
      }
      // no errors or no match
      return null;
    }

    /// <summary>
    /// Mirrors the next-error filter: keeps errors on an earlier line, or on the same line at a
    /// smaller column.
    /// </summary>
    private List<DataBaseCommandSqlValidationError> GetPrevMatchingErrors(int line, int coloumn)
    {
      var matchingErrors = DataBaseCommandSqlValidationErrors.Where(error => error.Line <= line);
      var nextMatches = new List<DataBaseCommandSqlValidationError>();
      foreach (var error in matchingErrors)
      {
        if (error.Column < coloumn)
        {
          nextMatches.Add(error);
        }
        else if (error.Line < line)
        {
          nextMatches.Add(error);
        }
      }

      return nextMatches;
    }
  }
}
