/*
 * Base type for contracts that describe the shape of connector data, with value equality and a
 * check of a trinket against a contract. Equality first requires the same runtime type and then
 * hands off to the subclass's typed Equals. The base hash is a constant 0, so subclasses that mix
 * in base.GetHashCode start from 0.
 */
using System;
using System.Linq;
using ElbeRix.Connector.Data;

namespace ElbeRix.Connector.Contracts
{
	[Serializable]
	public abstract class Contract : IEquatable<Contract>
	{
		public bool Equals(Contract other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (GetType() != other.GetType())
			{
				return false;
			}
			if (this is UnspecifiedContract)
			{
				return true;
			}
			// Typed values are tested before plain simple values because a
			// TypedSimpleValueContract is also a SimpleValueContract and would otherwise be
			// compared by Multiple instead of by Type.
			var typedSimpleValue = this as TypedSimpleValueContract;
			if (!ReferenceEquals(typedSimpleValue, null))
			{
				return typedSimpleValue.Equals(other as TypedSimpleValueContract);
			}
			var simpleValue = this as SimpleValueContract;
			if (!ReferenceEquals(simpleValue, null))
			{
				return simpleValue.Equals(other as SimpleValueContract);
			}
			var record = this as RecordContract;
			if (!ReferenceEquals(record, null))
			{
				return record.Equals(other as RecordContract);
			}
			var recordSet = this as RecordSetContract;
			if (!ReferenceEquals(recordSet, null))
			{
				return recordSet.Equals(other as RecordSetContract);
			}
			// Subclasses without a branch here, such as exception or identity contracts, add no
			// members, so two of the same type are equal.
			return true;
		}

		public static void ThrowIfTypeMismatch(Trinket t, Type expectedTrinketType)
		{
			if (t.GetType() != expectedTrinketType)
			{
				throw new ContractException(
					string.Format("Wrong trinket type: Expected {0}, received {1}", expectedTrinketType.Name,
						t.GetType().Name));
			}
		}

		/// <summary>
		/// Returns when t fits the contract and otherwise throws ContractException. An unspecified
		/// contract accepts anything, even a null t, because t is never touched on that path; on
		/// every other path neither argument is null-checked.
		/// </summary>
		public static void ThrowIfContractMismatch(Trinket t, Contract contract)
		{
			if (contract is UnspecifiedContract)
			{
				return;
			}

			var recordContract = contract as RecordContract;
			// The two-argument Equals is object.Equals, so this acts as a null test without going
			// through the obsolete == operator.
			if (!Equals(recordContract, null))
			{
				if (recordContract.Multiple)
				{
					var trinketRecordsEnumerable = t as EnumerableTrinket;
					if (trinketRecordsEnumerable != null)
					{
						// Items are checked only for being records, not for the contract's fields,
						// and an empty enumerable passes because All is true when there are no
						// items.
						if (trinketRecordsEnumerable.Items.All(i => i is RecordTrinket))
						{
							return;
						}
					}

					var trinketRecord = t as RecordTrinket;
					if (trinketRecord != null)
					{
						// Example: with contract fields a, b and c, a record holding only a fails
						// with b and c listed in the message, joined by commas.
						var missingKeys = recordContract.Fields.Keys.Where(key => !trinketRecord.ContainsKey(key)).ToList();
						if (!missingKeys.Any())
						{
							return;
						}

						throw new ContractException(string.Format("Missing fields in input: {0}",
							missingKeys.Aggregate((sum, next) => sum + ", " + next)));
					}
				}
				else
				{
					var trinketRecord = t as RecordTrinket;
					if (trinketRecord != null)
					{
						var missingKeys = recordContract.Fields.Keys.Where(key => !trinketRecord.ContainsKey(key)).ToList();
						if (!missingKeys.Any())
						{
							return;
						}

						throw new ContractException(string.Format("Missing fields in input: {0}",
							missingKeys.Aggregate((sum, next) => sum + ", " + next)));
					}
				}
			}

			// A record contract that reached here matched nothing, so it passes these checks and
			// ends at the final throw.
			var simpleContract = contract as SimpleValueContract;
			if (!Equals(simpleContract, null))
			{
				if (simpleContract.Multiple)
				{
					if ((t as EnumerableTrinket) != null && (t as EnumerableTrinket).Items.All(i => i is SimpleTrinket))
					{
						return;
					}
				}
				else
				{
					// BinaryStreamTrinket derives from SimpleTrinket, so a binary stream also
					// satisfies a single simple-value contract.
					if (t is SimpleTrinket)
					{
						return;
					}
				}
			}

			if (contract is BinaryStreamContract && t is ElbeRix.Connector.Data.BinaryStreamTrinket)
			{
				return;
			}

			throw new ContractException(string.Format("Input trinket of type {0} does not match contract of type {1}",
				t.GetType().Name, contract.GetType().Name));
			}

		[Obsolete("Use Equals() instead")]
		public static bool operator ==(Contract c1, Contract c2)
		{
			if (ReferenceEquals(c1, c2))
			{
				return true;
			}
			if (ReferenceEquals(null, c1))
			{
				return false;
			}
			return c1.Equals(c2);
		}

		[Obsolete("Use Equals() instead")]
		public static bool operator !=(Contract c1, Contract c2)
		{
			if (ReferenceEquals(c1, c2))
			{
				return false;
			}
			return !(c1 == c2);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// The exact runtime type is required, so a subclass instance never equals a base-class
			// instance.
			return obj.GetType() == GetType() && Equals((Contract)obj);
		}

		public override int GetHashCode()
		{
			return 0;
		}
	}
}
