using System;
using System.Linq;
using ElbeRix.Connector.Data;

namespace ElbeRix.Connector.Contracts
{
  /// <summary>
  /// Contracts describe the shape a trinket must have and are compared by type and content.
  /// </summary>
  [Serializable]
  public abstract class Contract : IEquatable<Contract>
  {
    #region Functions

    public bool Equals(Contract other)
    {
      if ((object)other == null) return false;

      // Ensure that both contracts are the same type
      var type = GetType();
      // Contracts of different runtime types are never equal, even when one derives from the
      // other.
      if (type != other.GetType()) return false;

      // Two unspecified contracts are always equal.
      if (this is UnspecifiedContract) // Empty VPL MAPs have this; accept everything
      {
        return true;
      }
      // The typed check must come before SimpleValueContract, which this code treats as the more
      // general case.
      var simpleValueContract = this as TypedSimpleValueContract;
      if ((object)simpleValueContract != null)
      {
        return simpleValueContract.Equals(other as TypedSimpleValueContract);
      }
      var simpleContractBase = this as SimpleValueContract;
      if ((object)simpleContractBase != null)
      {
        return simpleContractBase.Equals(other as SimpleValueContract);
      }
      var recordContract = this as RecordContract;
      if ((object)recordContract != null)
      {
        return recordContract.Equals(other as RecordContract);
      }
      var recordSetContract = this as RecordSetContract;
      if ((object)recordSetContract != null)
      {
        return recordSetContract.Equals(other as RecordSetContract);
      }

      // Any other contract type, such as BinaryStreamContract, adds no members, so two of the same
      // type are equal.
      return true;
    }

    public static void ThrowIfTypeMismatch(Trinket t, Type expectedTrinketType)
    {
      // Requires the exact type; a subtype of the expected type is rejected.
      if (t.GetType() != expectedTrinketType)
      {
        throw new ContractException(string.Format("Wrong trinket type: Expected {0}, received {1}",
          expectedTrinketType.Name, t.GetType().Name));
      }
    }

    public static void ThrowIfContractMismatch(Trinket t, Contract contract)
    {
      if (contract is UnspecifiedContract) // Accept anything
        return;

      // Check for nulls here, because the equal operator might have been overriden.
      var recordContract = contract as RecordContract;
      if (!object.Equals(recordContract, null))
      {
        if (recordContract.Multiple)
        {
          var sourceEnumeration = t as EnumerableTrinket;

          if (sourceEnumeration != null)
          {
            var items = sourceEnumeration.Items;

            // An empty list passes, as does any list made up only of records, with no field check.
            if (items.All(i => i is RecordTrinket)) // Can't test record-fields like below, because
                                                    // there might be no elements...
              return;
          }

          // A multiple-record contract also accepts a single record, but it must then have every
          // contract field.
          var singleInput = t as RecordTrinket;
          if (singleInput != null)
          {
            var fieldKeysInContract = recordContract.Fields.Keys;

            var keysNotInInput = fieldKeysInContract.Where(key => !singleInput.ContainsKey(key)).ToList();
            if (!keysNotInInput.Any()) return;

            // Lists every missing field, e.g. "Missing fields in input: id, name".
            throw new ContractException(
                string.Format("Missing fields in input: {0}", keysNotInInput.Aggregate((sum, next) => sum + ", " + next)));
          }
        }
        else
        {
          var singleInput = t as RecordTrinket;
          if (singleInput != null)
          {
            var fieldKeysInContract = recordContract.Fields.Keys;

            var keysNotInInput = fieldKeysInContract.Where(key => !singleInput.ContainsKey(key)).ToList();
            if (!keysNotInInput.Any()) return;

            throw new ContractException(
                string.Format("Missing fields in input: {0}", keysNotInInput.Aggregate((sum, next) => sum + ", " + next)));
          }
        }
      }

      var simpleContract = contract as SimpleValueContract;
      if (!object.Equals(simpleContract, null))
      {
        if (simpleContract.Multiple)
        {
          if (t is EnumerableTrinket)
          {
            var items = (t as EnumerableTrinket).Items;

            if (items.All(i => i is SimpleTrinket))
              return;
          }
        }
        else if (t is SimpleTrinket)
          return;
      }

      // Any input not accepted above, including a record of the wrong kind, ends in the exception
      // below.
      if (contract is BinaryStreamContract && t is BinaryStreamTrinket)
      {
        return;
      }

      throw new ContractException(string.Format("Input trinket of type {0} does not match contract of type {1}",
        t.GetType().Name, contract.GetType().Name));
    }

    #endregion

    #region Operators

    [Obsolete("Use Equals() instead")]
    public static bool operator ==(Contract c1, Contract c2)
    {
      // Covers two nulls as well as the same instance.
      if (ReferenceEquals(c1, c2)) return true;

      if ((object)c1 != null) return c1.Equals(c2);

      return false;
    }

    [Obsolete("Use Equals() instead")]
    public static bool operator !=(Contract c1, Contract c2)
    {
      if (ReferenceEquals(c1, c2)) return false;

      return !(c1 == c2);
    }

    #endregion

    #region Overrides

    public override bool Equals(Object obj)
    {
      // If parameter is null return false.
      if (obj == null) return false;

      // If parameter is the same object, return true
      if (ReferenceEquals(this, obj)) return true;

      // If they're not the same type, they don't equal of course
      if (obj.GetType() != GetType()) return false;

      // Return true if the fields match:
      return Equals((Contract) obj);
    }

    public override int GetHashCode()
    {
      // Every contract has the same hash, so hashed collections work but put all contracts in one
      // bucket.
      return 0; // This should never be needed... but overide it nonetheless to kill the warning
    }

    #endregion
  }
}
