/*
 * Resolves a braced path expression against a trinket space. It awaits the root value and then
 * descends through record members, one part per step.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using static ElbeRix.Flow.Engine.Model.Variables.VariableUsage;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class TrinketSpaceExtensions
    {
        public static async Task<Trinket> ReadFromExpressionOrThrow(this ITrinketSpace trinkets, string mappingExpression)
        {
            // Trim removes every leading and trailing brace, so both {x} and {{x}} resolve the
            // root x.
            var expression = mappingExpression.Trim(new []{'{','}'});
            var parts = expression.Split(PathSeparator);

            string trinketKey = parts.Length != 0 ? parts[0] : expression;
            
            if (!trinkets.TryRead(trinketKey, out var getValue))
            {
                throw new Exception($"Could not find variable {trinketKey} in TrinketSpace.");
            }

            var currentValue = await getValue;

            // Part zero is the root, so walking starts at one. When a non-record is met,
            // trinketKey still holds the previous part, so the error names the value that could
            // not be descended into.
            for (int i = 1; i < parts.Length; i++)
            {
                if (currentValue is RecordTrinket recTrinket)
                {
                    trinketKey = parts[i];
                    currentValue = recTrinket[trinketKey];
                }
                else
                {
                    throw new Exception($"Unable to get trinket from expression {mappingExpression}. Expression part {trinketKey} is not a RecordTrinket.");
                }
            }
    
            return currentValue;
        }
    }
}
