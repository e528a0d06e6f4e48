/*
 * Parses a server response of the fixed shape {"Result": ...} by hand, one character at a time. If
 * Result is an object, it must begin with a "Data" key whose value is a JSON string of packed
 * content, and that content is unpacked as T through an escape-aware reader. Otherwise Result must
 * be the literal null, followed by a "Failure" key whose value is deserialized as a
 * FlowServerFailure. Keys must appear in exactly that order, and any mismatch throws
 * InvalidDataException.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System.IO;
using System.Threading.Tasks;
using Json = ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    public static class PackedContentStreamReader
    {
        public static async Task<FlowServerResponse<T>> ReadPackedContent<T>(TextReader reader, PackingContext packingContext)
            where T: class
        {
            MovePastWhiteSpace(reader);
            Expect('{', reader);
            MovePastWhiteSpace(reader);
            Expect("\"Result\"", reader);
            MovePastWhiteSpace(reader);
            Expect(':', reader);
            MovePastWhiteSpace(reader);
            // Only the next character chooses the branch; anything other than '{' must spell null.
            if (reader.Peek() == '{')
            {
                MovePastWhiteSpace(reader);
                Expect('{', reader);
                MovePastWhiteSpace(reader);
                Expect("\"Data\"", reader);
                MovePastWhiteSpace(reader);
                Expect(':', reader);
                MovePastWhiteSpace(reader);

                // Consuming the opening quote leaves the reader at the string's first content
                // character, which is where the wrapping reader starts; nothing after the Data
                // value is read here.
                Expect('"', reader);
                var unescapedReader = new Json.EscapedJsonTextReader(reader);

                return new FlowServerResponse<T>(await packingContext.ReadAndUnpackAsync<T>(unescapedReader));
            }
            else
            {
                Expect("null", reader);
                MovePastWhiteSpace(reader);
                Expect(',', reader);
                MovePastWhiteSpace(reader);
                Expect("\"Failure\"", reader);
                MovePastWhiteSpace(reader);
                Expect(':', reader);
                MovePastWhiteSpace(reader);
                return new FlowServerResponse<T>(new Json.JsonDotNetSerializer().Deserialize<Communication.Failures.FlowServerFailure>(reader));
            }
        }

        #region --//  Simple Parser  //--
        private static void MovePastWhiteSpace(TextReader reader)
        {
            while (char.IsWhiteSpace((char)reader.Peek())) reader.Read();
        }

        private static void Expect(char c, TextReader reader)
        {
            if(reader.Peek() == c) { reader.Read(); return; }
            throw new InvalidDataException();
        }

        /// <summary>
        /// Characters are matched one by one, so a mismatch throws after the matched prefix is
        /// already consumed: input "nope" against "null" consumes 'n' and fails on 'o'.
        /// </summary>
        private static void Expect(string s, TextReader reader)
        {
            foreach (var c in s) { Expect(c, reader); }
        }
        #endregion
    }
}
