/*
 * Converts trinkets between types. It picks a route by destination type and throws
 * TrinketConversionException when no route applies. CanConvert only predicts conversions to
 * string, date, numeric and boolean trinkets, while Convert also handles binary, record and
 * record-set targets by going through RecordTrinket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Connector.Contracts;

namespace ElbeRix.Connector.Data
{
  public static class TrinketConvert
  {
    /// <summary>
    /// An exact type match is required here, while Convert also accepts subclasses through
    /// IsInstanceOfType.
    /// </summary>
    public static bool CanConvert<T>(this Trinket trinket) where T : Trinket
    {
      var destinationType = typeof (T);
      var sourceType = trinket.GetType();

      if (destinationType == sourceType) return true;

      if (destinationType == typeof (StringTrinket))
        return trinket is NumericTrinket || trinket is BooleanTrinket || trinket is DateTimeTrinket ||
               trinket is BufferedBinaryStreamTrinket;

      if (destinationType == typeof (DateTimeTrinket) && trinket is StringTrinket)
      {
        // Checks only a leading digit pattern, not whether the date is valid: "2011-06-28 10:34"
        // and "2011-99-99" both pass, and "27.06.2011" fails.
        var regex = new System.Text.RegularExpressions.Regex(@"^\d{4}-\d{2}-\d{2}"); //"2011-06-27, "2011-06-28 10:34    
        return regex.IsMatch((trinket as StringTrinket).Value ?? string.Empty);
      }

      if (destinationType == typeof (NumericTrinket))
      {
        if (trinket is BooleanTrinket) return true;
        if (trinket is StringTrinket)
        {
          var stringValue = (trinket as StringTrinket).Value;

          // Allows only digits, '.' and ','; "-5" is rejected, "1,234.5" passes, and an empty
          // string passes because All is true on no elements.
          return stringValue.All(c =>
            char.IsNumber(c) ||
            c == '.' ||
            c == ',');
        }
        return false;
      }

      if (destinationType == typeof (BooleanTrinket))
      {
        // Every numeric and string trinket counts as convertible, matching Convert, which never
        // throws for these sources.
        return trinket is NumericTrinket || trinket is StringTrinket;
      }

      return false;
    }

    public static T Convert<T>(this Trinket trinket) where T : Trinket
    {
      return (T) trinket.Convert(typeof (T));
    }

    public static Trinket Convert(this Trinket trinket, Type type)
    {
      if (type == null) throw new ArgumentNullException("type");

      // A null trinket passes through unchanged; it is not converted or rejected.
      if (trinket == null) return trinket;

      // A subclass is returned as it is; for example, a TextStreamTrinket asked for
      // BufferedBinaryStreamTrinket comes back unchanged.
      if (type.IsInstanceOfType(trinket)) return trinket;

      // Sources other than these four types, such as records, fall through to the final throw.
      if (type == typeof (StringTrinket))
      {
        if (trinket is NumericTrinket)
          return new StringTrinket((trinket as NumericTrinket).Value.ToString());

        // This fixed format starts with the yyyy-MM-dd pattern that CanConvert looks for.
        if (trinket is DateTimeTrinket)
          return new StringTrinket((trinket as DateTimeTrinket).Value.ToString("yyyy-MM-dd HH:mm:ss"));

        // "FALSE" reads back as false in the boolean branch below, so this round-trips.
        if (trinket is BooleanTrinket)
          return new StringTrinket((trinket as BooleanTrinket).Value ? "TRUE" : "FALSE");

        // Base64 text here is decoded back to bytes by the binary branch below.
        if (trinket is BufferedBinaryStreamTrinket)
          return new StringTrinket((trinket as BufferedBinaryStreamTrinket).DataBase64);
      }

      if (type == typeof (DateTimeTrinket) && trinket is StringTrinket)
      {
        DateTimeTrinket result;
        var sourceString = (trinket as StringTrinket).Value;

        if (!DateTimeTrinket.TryParse(sourceString, out result))
          throw new TrinketConversionException(trinket, type);
        return result;
      }
      if (type == typeof (NumericTrinket))
      {
        // true becomes 1 and false becomes 0.
        if (trinket is BooleanTrinket) return new NumericTrinket((trinket as BooleanTrinket).Value ? 1 : 0);

        if (trinket is StringTrinket)
        {
          NumericTrinket result;
          var sourceString = (trinket as StringTrinket).Value;
          if (!NumericTrinket.TryParse(sourceString, out result))
            throw new TrinketConversionException(trinket, type);

          return result;
        }
      }

      if (type == typeof (BooleanTrinket))
      {
        // Any non-zero value is true, e.g. 0.5.
        if (trinket is NumericTrinket) return new BooleanTrinket((trinket as NumericTrinket).Value != 0);

        if (trinket is StringTrinket)
        {
          var source = trinket as StringTrinket;
          // False only for null or empty, "0", and "false" or "no" in any case; anything else,
          // such as "off" or " no", becomes true.
          return new BooleanTrinket(
            !string.IsNullOrEmpty(source.Value)
            && source.Value != "0"
            && source.Value.ToUpper() != "FALSE"
            && source.Value.ToUpper() != "NO");
        }
      }

      if (type == typeof (BinaryStreamTrinket) || type == typeof (BufferedBinaryStreamTrinket))
      {
        // Invalid base64 raises FormatException from System.Convert, which this method does not
        // catch.
        if (trinket is StringTrinket) // base 64 content -> binary
          return new BufferedBinaryStreamTrinket(System.Convert.FromBase64String((trinket as StringTrinket).Value));

        // Tries to read a record's "data" entry; any failure is swallowed so the method ends in
        // the conversion exception.
        try
        {
          var sourceTrinket = trinket.Convert<RecordTrinket>();
          if (sourceTrinket.ContainsKey("data"))
          {
            var data = sourceTrinket["data"].Convert<BinaryStreamTrinket>();
            if (type.IsInstanceOfType(data)) return data;
          }
        }
        catch
        {
        }
      }

      if (type == typeof (RecordTrinket))
      {
        if (trinket is RecordSetTrinket)
        {
          var sourceRs = trinket as RecordSetTrinket;
          var reader = sourceRs.GetReader();
          // An empty record set yields no row, so the method falls through to the final throw.
          if (reader.Read())
          {
            return
              new RecordTrinket(sourceRs.Contract.FieldNames.ToDictionary(x => x, x => reader[x]));
          }
        }

        if (trinket is BinaryStreamTrinket || trinket is BufferedBinaryStreamTrinket)
        {
          var binary = (BinaryStreamTrinket) trinket;
          // The stream is opened only to read its Length and is disposed before returning; a
          // missing FileName gets a random GUID name ending in ".JPG".
          using (var stream = binary.GetStream())
          {
            return new RecordTrinket(new Dictionary<string, Trinket>
            {
              {"data", binary},
              {"filename", new StringTrinket(binary.FileName ?? Guid.NewGuid() + ".JPG")},
              {"mimeType", new StringTrinket()},
              {"size", new NumericTrinket(stream.Length)}
            });
          }
        }
      }
      if (type == typeof (RecordSetTrinket))
      {
        // Wraps the record as a one-row record set whose contract is the record's keys; failures
        // are swallowed.
        try
        {
          var sourceTrinket = trinket.Convert<RecordTrinket>();
          return new RecordSetTrinket(
            new RecordSetContract(sourceTrinket.Keys),
            new RecordSetTrinket.SerializableRecordSetTrinketProvider(
              new List<Dictionary<string, Trinket>>
              {
                // for simple SetTrinket - it works only when the RecordTrinket is simple
                sourceTrinket.Dictionary.ToDictionary(x => x.Key, x => x.Value)
              }, sourceTrinket.Keys));
        }
        catch
        {
        }
      }
      // Every unmatched source and destination pair ends here.
      throw new TrinketConversionException(trinket, type);
    }
  }

  public class TrinketConversionException : Exception
  {
    /// <summary>
    /// Turns type names into short words: NumericTrinket to BooleanTrinket gives "Could not convert
    /// numeric to boolean."
    /// </summary>
    public TrinketConversionException(Trinket source, Type destinationType) :
      base(string.Format("Could not convert {0} to {1}.",
        (source != null ? source.GetType().Name : "null").ToLower().Replace("trinket", ""),
        (destinationType != null ? destinationType.Name : "null").ToLower().Replace("trinket", "")))
    {
      Source = source;
      DestinationType = destinationType;
    }

    public TrinketConversionException(Trinket source, Type destinationType, Exception innerException) :
      base(string.Format("Could not convert {0} to {1}.",
        (source != null ? source.GetType().Name : "null").ToLower().Replace("trinket", ""),
        (destinationType != null ? destinationType.Name : "null").ToLower().Replace("trinket", "")), innerException)
    {
      Source = source;
      DestinationType = destinationType;
    }

    public Trinket Source { get; set; }
    public Type DestinationType { get; set; }
  }
}
