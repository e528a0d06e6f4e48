/*
 * Describes the shape of a record as a map of field names to nested contracts, plus a flag for
 * whether several records are expected. Equality checks the Multiple flag first and then the
 * fields. The hash combines the base hash, the field count and the flag. The + operator merges two
 * contracts recursively, and the right operand wins on clashing non-record fields, while Union
 * keeps only the fields both contracts share. Neither operation changes its operands: each builds
 * a new contract with EntityName unset, except that + returns the other operand itself when one
 * side is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Connector.Contracts
{
    public class RecordContract : Contract, ICanHaveMultipleResults
    {
        /// <summary>
        /// Starts with an empty field map so Fields can be used without a null check; Multiple
        /// starts false and EntityName null.
        /// </summary>
        public RecordContract()
        {
            Fields = new Dictionary<string, Contract>();
        }

        /// <summary>
        /// Builds a fresh instance on every read, so changing the returned contract never affects
        /// later callers.
        /// </summary>
        public static RecordContract Empty
        {
        	get
        	{
        		return new RecordContract();
        	}
        }

        public Dictionary<string, Contract> Fields { get; set; }
        public bool Multiple { get; set; }
        /// <summary>
        /// Not consulted by equality, hashing, + or Union.
        /// </summary>
        public string EntityName { get; set; }

        [Obsolete("Use Equals instead")]
        public static bool operator ==(RecordContract c1, RecordContract c2)
        {
            if (ReferenceEquals(c1, null) && ReferenceEquals(c2, null))
                return true;
            if (!ReferenceEquals(c1, null))
                return (c1.Equals(c2));
            return false;
        }

        [Obsolete("Use Equals instead")]
        public static bool operator !=(RecordContract c1, RecordContract c2)
        {
            return !(c1 == c2);
        }

        /// <summary>
        /// Checks in order: null, the same instance, the Multiple flag, then the field count and
        /// contents; EntityName plays no part.
        /// </summary>
        public bool Equals(RecordContract other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (!other.Multiple.Equals(Multiple)) return false;
            // With equal field counts, the contracts are equal when every field name and field
            // contract matches.
            if (Fields.Count != other.Fields.Count)
                if (Fields.Count != 0 && other.Fields.Count != 0)
                {
                    return Fields.Keys.OrderBy(k => k).Equals(other.Fields.Keys.OrderBy(k => k));
                }
                else return false;
            // Counts are equal by this point, so if every key here is found in the other map,
            // neither side has extra keys; values are matched by object.Equals, which also counts
            // two null contracts as equal.
            return Fields.All(f => other.Fields.ContainsKey(f.Key) && object.Equals(f.Value, other.Fields[f.Key]));
        }

        /// <summary>
        /// Any argument that is not a RecordContract becomes null through the as cast and so
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as RecordContract);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-xor steps wrap on overflow instead of throwing.
            unchecked
            {
                var result = base.GetHashCode();
                // Hash uses the field count, which equal contracts share.
                result = (result * 397) ^ Fields.Count;
                result = (result * 397) ^ Multiple.GetHashCode();
                return result;
            }
        }

        public static RecordContract operator +(RecordContract c1, RecordContract c2)
        {
            // A null operand yields the other operand itself rather than a copy, and two nulls
            // give null.
            if (ReferenceEquals(c1, null))
                return c2;
            if (ReferenceEquals(c2, null))
                return c1;

            // Copies c1's map so the merge never adds or replaces entries in c1.Fields; the nested
            // contracts themselves are shared, not cloned.
            var newFields = c1.Fields.ToDictionary(f => f.Key, f => f.Value);
            foreach (var f in c2.Fields)
            {
                if (newFields.ContainsKey(f.Key))
                {
                    // When both sides hold a nested record the two are merged recursively;
                    // otherwise c2's value replaces c1's. For example, c1 {a: X, b: R1} plus c2
                    // {a: Y, b: R2, c: Z} gives {a: Y, b: R1 + R2, c: Z}.
                    if (newFields[f.Key] is RecordContract
                        && f.Value is RecordContract)
                    {
                        newFields[f.Key] = (RecordContract)newFields[f.Key] + (RecordContract)f.Value;
                    }
                    else
                    {
                        newFields[f.Key] = f.Value;
                    }
                }
                else
                {
                    newFields.Add(f.Key, f.Value);
                }
            }

            // The result takes c1's Multiple flag, and c2's flag is dropped.
            return new RecordContract { Fields = newFields, Multiple = c1.Multiple };
        }

        /// <summary>
        /// Keeps only field names present in both contracts, so {a, b} with {b, c} yields {b}.
        /// Nested record pairs are combined the same way, any other field keeps this contract's
        /// value, and the result takes this contract's Multiple flag.
        /// </summary>
        public RecordContract Union(RecordContract other)
        {
            var newFields = new Dictionary<string, Contract>();
            foreach (var f in Fields.Where(f => other.Fields.ContainsKey(f.Key)))
            {
                if (f.Value is RecordContract
                    && other.Fields[f.Key] is RecordContract)
                {
                    // Compares the two nested fields' Multiple flags with each other.
                    if (((RecordContract)f.Value).Multiple != ((RecordContract)other.Fields[f.Key]).Multiple) 
                        throw new Exception("Unable to union recordcontracts since one is multiple records but not the other");
                    newFields.Add(f.Key, ((RecordContract)f.Value).Union((RecordContract)other.Fields[f.Key]));
                }
                else
                {
                    newFields.Add(f.Key, f.Value);
                }
            }

            return new RecordContract { Fields = newFields, Multiple = Multiple };
        }
    }
}
