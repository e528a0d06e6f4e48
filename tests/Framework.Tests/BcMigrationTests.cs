/*
 * Checks that BcSerializer migrates every old-version Note in a graph, the second as well as the
 * first, through GetFromPreviousVersion.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Framework.Tests.Bc063
{
    using ElbeRix.BcJsonSerialization;

    [JsonConverter(typeof(BcJsonConverter<Note>))]
    public class Note : BcObject
    {
        /// <summary>
        /// Version 2 is the current one, and the input marks both notes as BcVersion 1, so each
        /// note has to go through GetFromPreviousVersion.
        /// </summary>
        public Note() => Version = 2;

        public string Text { get; set; }

        /// <summary>
        /// Moves the old OldText value into Text.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(JObject jObject) => new Note { Text = (string)jObject["OldText"] };
    }

    public class Pair
    {
        public Note First { get; set; }
        public Note Second { get; set; }
    }

    public class BcMigrationTests
    {
        [Fact]
        public void EveryOldNoteIsMigrated()
        {
            var pair = BcSerializer.Instance.Deserialize<Pair>(new JsonTextReader(new StringReader(
                "{\"First\":{\"BcVersion\":1,\"OldText\":\"a\"},\"Second\":{\"BcVersion\":1,\"OldText\":\"b\"}}")));

            Assert.Equal(("a", "b"), (pair.First.Text, pair.Second.Text));
        }
    }
}
