/*
 * Resolves a braced path expression to a trinket: the root name is looked up in the trinket space,
 * then each further path part indexes into the current record trinket.
 */
using System;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class TrinketSpaceExtensions
    {
        public static Trinket ReadFromExpressionOrThrow(this ITrinketSpace trinkets, string mappingExpression)
        {
            // Trim strips every leading and trailing brace, so "{name}" and "name" resolve the
            // same way; a null expression throws here.
            var expression = mappingExpression.Trim('{', '}');
            string[] splitExpression = expression.Split(VariableUsage.PathSeparator);
            string trinketName = splitExpression.Length > 0 ? splitExpression[0] : expression;
            if (!trinkets.Contains(trinketName)) throw new Exception(String.Format("Could not find variable {0} in TrinketSpace.", trinketName));
            var trinket = trinkets.Read(trinketName);
            for (int index = 1; index < splitExpression.Length; index++)
            {
                if (trinket is RecordTrinket)
                {
                    trinketName = splitExpression[index];
                    trinket = (trinket as RecordTrinket)[trinketName];
                }
                else
                {
                    // At this point trinketName still holds the previous part, which is the value
                    // that was not a record.
                    throw new Exception(String.Format("Unable to get trinket from expression {0}. Expression part {1} is not a RecordTrinket.", mappingExpression, trinketName));
                }
            }
            return trinket;
        }
    }
}
