/*
 * Finds the next free numeric suffix for a base name by stripping the base from matching names,
 * keeping pure-digit remainders of up to nine characters, and taking their maximum plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services;

public abstract class BaseUniqueIdentifierService
{
    protected int nextCounterForBase;
    private const int maxNumberLengthAllowed = 9;

    protected void CalculateNextMaxCounter(List<string> similiarBase, string baseName)
    { 
        // Replace removes every occurrence of the base, not just the prefix; the nine-digit limit
        // keeps int.Parse within int range.
        var nextNumbers = similiarBase.Select(x => x.Replace(baseName, ""))
            .Where(suffix => !string.IsNullOrWhiteSpace(suffix) && suffix.Length <= maxNumberLengthAllowed && suffix.All(char.IsDigit))
            .ToList();
        
        // With no digit suffixes the counter keeps the caller's value, so the callers' 1 stands.
        if (nextNumbers.Count > 0) 
            nextCounterForBase = nextNumbers.Max(stringNumber => int.Parse(stringNumber)) + 1;
    }

}
