using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Connector.Data
{
  /// <summary>
  /// Every subtype that XmlSerializer must write through a Trinket reference has to be listed here,
  /// or serialization fails for it.
  /// </summary>
  [XmlInclude(typeof(BooleanTrinket))]
  [XmlInclude(typeof(BinaryStreamTrinket))]
  [XmlInclude(typeof(BufferedBinaryStreamTrinket))]
  [XmlInclude(typeof(DateTimeTrinket))]
  [XmlInclude(typeof(EnumerableTrinket))]
  [XmlInclude(typeof(NumericTrinket))]
  [XmlInclude(typeof(RecordSetTrinket))]
  [XmlInclude(typeof(RecordTrinket))]
  [XmlInclude(typeof(StringTrinket))]
  [XmlInclude(typeof(TextStreamTrinket))]
  [Serializable]
  public abstract class Trinket : IComparable
  {
    #region Methods

    public abstract object ToNativeType();

    /// <summary>
    /// Only exact type matches are found: List&lt;int&gt; or a Dictionary type returns null,
    /// because IEnumerable and IDictionary are matched as keys, not by assignability.
    /// </summary>
    public static Type TypeFromNativeType(Type type)
    {
      var nativeToTrinketType = new Dictionary<Type, Type>
      {
        {typeof (string), typeof (StringTrinket)},
        {typeof (int), typeof (NumericTrinket)},
        {typeof (decimal), typeof (NumericTrinket)},
        {typeof (decimal?), typeof (NumericTrinket)},
        {typeof (float), typeof (NumericTrinket)},
        {typeof (long), typeof (NumericTrinket)},
        {typeof (short), typeof (NumericTrinket)},
        {typeof (double), typeof (NumericTrinket)},
        {typeof (bool), typeof (BooleanTrinket)},
        {typeof (DateTime), typeof (DateTimeTrinket)},
        {typeof (IDictionary), typeof (RecordTrinket)},
        {typeof (Guid), typeof (StringTrinket)},
        {typeof (IEnumerable), typeof (EnumerableTrinket)},
        {typeof (object[]), typeof (EnumerableTrinket)},
        {typeof (byte[]), typeof (BufferedBinaryStreamTrinket)},
      };

      if (nativeToTrinketType.ContainsKey(type))
        return nativeToTrinketType[type];

      return null;
    }

    public static Trinket FromNativeType(object value)
    {
      // Null becomes an empty StringTrinket rather than failing.
      if (value == null) return new StringTrinket();
      if (value is string) return new StringTrinket(value as string);
      // Various int/numeric types
      if (value is int || value is decimal || value is float || value is long || value is short || value is double ||
          value is decimal?) return
            new NumericTrinket(Convert.ToDecimal(value, CultureInfo.CurrentCulture));
      if (value is bool) return new BooleanTrinket(Convert.ToBoolean(value, CultureInfo.CurrentCulture));
      if (value is DateTime) return new DateTimeTrinket(Convert.ToDateTime(value, CultureInfo.CurrentCulture));
      if (value is Guid) return new StringTrinket(value.ToString());

      // Dictionaries must be checked before IEnumerable, since every IDictionary is also
      // IEnumerable.
      if (value is IDictionary) return new RecordTrinket(value as IDictionary);

      // Byte arrays must be checked before IEnumerable, or they would become a list of numbers.
      if (value is byte[]) return new BufferedBinaryStreamTrinket(value as byte[]);

      if (value is object[])
        return
          new EnumerableTrinket(
            (value as object[]).Select(FromNativeType).ToList());

      // Strings never reach here because they were handled above, although string is IEnumerable.
      if (value is IEnumerable) return new EnumerableTrinket((value as IEnumerable).Cast<object>().Select(FromNativeType));

      throw new ArgumentException("Unsupported native type: " + value.GetType());
    }

    #endregion

    #region Overrides

    public override string ToString()
    {
      return GetType().FullName;
    }

    /// <summary>
    /// The base class compares nothing: every path throws, so subtypes that support ordering must
    /// override this.
    /// </summary>
    public virtual int CompareTo(object obj)
    {
      if (obj == null)
      {
        throw new InvalidComparisonException(ToNativeType().GetType(), null);
      }
      var otherTrinket = obj as Trinket;
      if (otherTrinket != null)
      {
        throw new InvalidComparisonException(ToNativeType().GetType(), otherTrinket.ToNativeType().GetType());
      }

      throw new InvalidComparisonException(ToNativeType().GetType(), obj.GetType());
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Compares two sequences element by element; a sequence that ends first sorts lower, e.g.
    /// [1,2] before [1,2,0], because false sorts below true.
    /// </summary>
    protected static int CompareTo<T>(IEnumerable<T> lhs, IEnumerable<T> rhs, Func<T, T, int> pred = null) where T : IComparable
    {
      var lhsEnumerator = lhs.GetEnumerator();
      var rhsEnumerator = rhs.GetEnumerator();

      int tentativeComparison;

      do
      {
        var lhsMove = lhsEnumerator.MoveNext();
        var rhsMove = rhsEnumerator.MoveNext();

        // we're interested in the order, so even if the lengths 
        // differ, we should consider an empty element (false move) 
        // to be "less than" something rather than "equal to" it
        //
        // allow the comparer (or default, if unspecified) to decide 
        // what "less than" means
        tentativeComparison = lhsMove.CompareTo(rhsMove);
        if (tentativeComparison != 0) return tentativeComparison;

        // exit the loop if either of the collections is finished
        if (!lhsMove || !rhsMove) return tentativeComparison;

        // compare the two items, using comparer if given one
        // and again letting it decide what "less than" means
        // OR it might also be decide what "equal to" means and
        // override tentativeComparison accordingly
        tentativeComparison = pred == null
          ? lhsEnumerator.Current.CompareTo(rhsEnumerator.Current)
          : pred(lhsEnumerator.Current, rhsEnumerator.Current);
      }

      // exit when the comparison is finished
      // n.b. meaning of "finished" is redefined in the loop!
      while (tentativeComparison == 0);

      return tentativeComparison;
    }

    public virtual void TurnOffBinaryToStringConvertion()
    {
    }

    public virtual void GetBinaryData(Dictionary<Guid, byte[]> binaryData)
    {
    }

    public virtual void SetBinaryData(Dictionary<Guid, byte[]> binaryData)
    {
    }

    #endregion
  }
}
