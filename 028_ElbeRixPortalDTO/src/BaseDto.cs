/*
 * Gives request DTOs a Reset that walks an object graph by reflection and clears its integer and
 * Guid identifiers, first copying each old value into an OldId property when the object has one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Base class for Request DTOs
    /// </summary>
    public class BaseDto
    {
        /// <summary>
        /// Flags the instance to be seen as a different instance in the database.
        /// </summary>
        public void Reset()
        {
            Reset(this);
        }

        /// <summary>
        /// Resets the given object
        /// </summary>
        /// <param name="toReset">The object to reset</param>
        /// <exception cref="NotSupportedException"></exception>
        protected void Reset(object toReset)
        {
            // Properties are sorted by type name prefix in a fixed order: collection types first,
            // then types from the ElbeRix.Portal namespace, and only then properties whose name
            // starts with Id. An Id-named collection is therefore walked rather than cleared.
            var properties = toReset.GetType()
                    .GetProperties();

            foreach (PropertyInfo pi in properties)
            {
                // The prefix matches System.Collections and its sub-namespaces, such as generic
                // lists. Each element is reset in turn, and a null collection is skipped.
                if (pi.PropertyType.FullName.StartsWith("System.Collection"))
                {
                    IEnumerable children = (IEnumerable)pi.GetValue(toReset, null);
                    if (children != null)
                    {
                        foreach (var child in children)
                        {
                            Reset(child);
                        }
                    }
                }
                else if (pi.PropertyType.FullName.StartsWith("ElbeRix.Portal"))
                {
                    var j = pi.GetValue(toReset, null);
                    if (j != null)
                    {
                        Reset(j);
                    }
                }
                else if (pi.Name.StartsWith("Id"))
                {
                    // Example: Id = 5 on an object with an OldId property gives OldId = 5, then Id
                    // = 0. Any other Id-prefixed type, such as string or long, throws
                    // NotSupportedException.
                    if (pi.PropertyType == typeof(int))
                    {
                        TryBackupId(toReset, pi);
                        pi.SetValue(toReset, 0);
                    }
                    else if (pi.PropertyType == typeof(Guid))
                    {
                        TryBackupId(toReset, pi);
                        pi.SetValue(toReset, Guid.Empty);
                    }
                    else
                    {
                        throw new NotSupportedException("This type of ID column is not yet supported for Reset");
                    }
                }
            }
        }

        private void TryBackupId(object toReset, PropertyInfo idPropInfo)
        {
            // OldId is looked up on the runtime type and must accept the id's type, or SetValue
            // throws.
            PropertyInfo backupProp = toReset.GetType().GetProperty("OldId");

            if (backupProp != null)
            {
                backupProp.SetValue(toReset, idPropInfo.GetValue(toReset));
            }
        }
    }
}
