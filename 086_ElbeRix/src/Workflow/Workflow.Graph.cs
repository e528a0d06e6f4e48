/*
 * Keeps a workflow as a graph of Step objects reached from one main step, and turns it to and from
 * XML and JSON as a flat step list plus a parallel list of target indices. Writing lists the
 * steps, maps each step's Targets to their positions in that list, and rejects any target not in
 * the list. Reading takes the two lists back, checks that they are non-empty and equal in length,
 * and hands them to BuildGraph, which starts at index 0 and wires Targets and Sources depth first.
 * Both formats keep the same field order and defaults, so the main step must sit at position 0 for
 * a round trip to keep its entry point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ElbeRix.Common;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Steps;
using Newtonsoft.Json;

namespace ElbeRix.Workflow
{
    [Serializable]
    [JsonConverter(typeof(JsonWorkflowConverter))]
    public class Workflow : IXmlSerializable
    {
        /// <summary>
        /// Entry step of the graph: the constructor rejects null here, and ReadXml sets it to the
        /// step built from index 0 of the read list.
        /// </summary>
        private Step main;
        /// <summary>
        /// Cache of the flattened step list, filled lazily by Steps from main or set directly by
        /// ReadXml; its order is the one the written target indices refer to.
        /// </summary>
        private List<Step> steps;

        public Workflow(Guid guid, Step main, MultilanguageString name, string defaultLanguageCode = "en")
        {
            if (main == null)
            {
                throw new ArgumentNullException("main");
            }

            this.main = main;
            Guid = guid;
            // A null or blank code falls back to "en"; the default constructor and JSON input
            // without a code rely on this.
            DefaultLanguageCode = !string.IsNullOrWhiteSpace(defaultLanguageCode) ? defaultLanguageCode : "en";
            // With no name given, the workflow is named by its own Guid text under the default
            // language, giving one entry such as "en" → the Guid string.
            Name = name ?? new MultilanguageString(new KeyValuePair<string, string>[] {
                new KeyValuePair<string, string>(DefaultLanguageCode, Guid.ToString()) });
        }

        public Workflow(Step main, MultilanguageString name, string defaultLanguageCode)
            : this(Guid.NewGuid(), main, name, defaultLanguageCode)
        {
        }

        /// <summary>
        /// Placeholder state with a NullStep main and a fresh Guid, which ReadXml overwrites when
        /// the XML serializer creates an instance through this constructor.
        /// </summary>
        public Workflow()
            : this(Guid.NewGuid(), new NullStep(), null, null)
        {
        }

        public bool AutoLoop { get; set; }

        public List<PublicVariableDefinition> PublicVariableDefinitions { get; set; }

        public Guid Guid { get; private set; }

        public string DefaultLanguageCode { get; private set; }

        public MultilanguageString Name { get; private set; }

        public IEnumerable<Step> Steps
        {
            // Computed once from main and then kept, so steps linked into the graph after the
            // first read of this property are not listed.
            get { return steps ?? (steps = main.Steps().ToList()); }
        }

        /// <summary>
        /// Validates the flat form before wiring: targets[i] holds the list indices that steps[i]
        /// leads to, and the step at index 0 becomes the returned main step. An index outside the
        /// list is not checked here and fails in the list indexer during the walk.
        /// </summary>
        internal static Step BuildGraph(List<Step> steps, List<List<int>> targets, HashSet<Step> history)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }

            if (targets == null)
            {
                throw new ArgumentNullException("targets");
            }
            
            if (history == null)
            {
                throw new ArgumentNullException("history");
            }
            
            if (steps.Count != targets.Count)
            {
                throw new ArgumentException("'steps' and 'targets' count are not equal");
            }
            
            if (steps.Any(x => x == null))
            {
                throw new ArgumentException("no step in 'steps' may be null");
            }
            
            if (targets.Any(x => x == null))
            {
                throw new ArgumentException("no list in 'targets' may be null");
            }
            
            return DoBuildGraph(0, steps, targets, history);
        }

        /// <summary>
        /// Depth-first walk where history stops cycles: for steps [A, B] with targets [[1], [0]], A
        /// recurses to B, B recurses to A, finds it visited and takes it as target without walking
        /// it again, giving A→B and B→A. Steps never reached from index 0 keep their Targets unset,
        /// and recursion depth grows with the longest chain of unvisited steps.
        /// </summary>
        internal static Step DoBuildGraph(int index, List<Step> steps, List<List<int>> targets, HashSet<Step> history)
        {
            var result = steps[index];

            // end graph-build when a step was already visited and let the outer call collect the results
            if (history.Contains(result))
            {
                return result;
            }

            // add to visited steps
            history.Add(result);

            // Targets are assigned only on a step's first visit, but each child call returns its
            // step even when already visited, so the loop below still records this step as a
            // source of it.
            result.Targets = targets[index].Select(x => DoBuildGraph(x, steps, targets, history)).ToList();

            // Runs once per edge, so a step that several steps lead to gets each of them added to
            // its Sources.
            foreach (var step in result.Targets)
            {
                step.Sources.Add(result);
            }

            return result;
        }

        private void Invariants()
        {
            // Currently none.
        }

        /// <summary>
        /// Returns null as the IXmlSerializable contract expects; no schema is provided.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Consumes the outer element written around this object; an optional inner Workflow
            // element may sit inside it and is closed again before the outer one at the end.
            reader.ReadStartElement();

            bool wrrappsWithWorkflow = reader.IsStartElement("Workflow");
            if (wrrappsWithWorkflow)
            {
                reader.ReadStartElement("Workflow"); 
            }

            reader.ReadStartElement("Guid");
            Guid guid = Guid.Parse(reader.ReadContentAsString());
            reader.ReadEndElement(); // Guid

            // SnapshotGuid, StartParameters and PotentialWorkflowConfigurations are accepted when
            // present but read past without keeping any value.
            if (reader.IsStartElement("SnapshotGuid"))
            {
                reader.ReadStartElement("SnapshotGuid");
                reader.ReadEndElement();                
            }
            
            reader.ReadStartElement("Name");
            MultilanguageString name;
            // A child element means a serialized MultilanguageString; plain text instead becomes a
            // single "en" entry, so <Name>Orders</Name> yields "en" → "Orders" whatever
            // DefaultLanguageCode is read later.
            if (reader.IsStartElement())
            {
                name = XmlSerializerFactory<MultilanguageString>.Deserialize(reader);
            }
            else
            {
                name = new MultilanguageString(new[]
                {
                    new KeyValuePair<string, string>("en", reader.ReadContentAsString())
                });
            }

            reader.ReadEndElement(); // Name
            
            // A missing AutoLoop or PublicVariableDefinitions element leaves that property as it
            // was before the call rather than resetting it.
            if (reader.IsStartElement("AutoLoop"))
            {
                reader.ReadStartElement("AutoLoop");
                AutoLoop = reader.ReadContentAsBoolean();
                reader.ReadEndElement();
            }

            if (reader.IsStartElement("PublicVariableDefinitions"))
            {
                reader.ReadStartElement("PublicVariableDefinitions");
                var defs = XmlSerializerFactory<PublicVariableDefinition[]>.Deserialize(reader);
                PublicVariableDefinitions = defs.ToList();
                reader.ReadEndElement();
            }

            if (reader.IsStartElement("StartParameters"))
            {
                reader.ReadStartElement("StartParameters");
                reader.ReadEndElement();
            }

            if (reader.IsStartElement("PotentialWorkflowConfigurations"))
            {
                reader.ReadStartElement("PotentialWorkflowConfigurations");
                reader.ReadEndElement();
            }

            reader.ReadStartElement("Steps");
            // Steps and Targets are required and must come in this order; a null result from
            // either deserialization aborts the read.
            var steps = XmlSerializerFactory<List<Step>>.Deserialize(reader);
            if (steps == null)
            {
                throw new InvalidOperationException();
            }

            reader.ReadEndElement(); // Steps

            reader.ReadStartElement("Targets");
            var targets = XmlSerializerFactory<List<List<int>>>.Deserialize(reader);
            if (targets == null)
            {
                throw new InvalidOperationException();
            }

            reader.ReadEndElement(); // Targets

            // Input without this element gets "en".
            string defaultLanguageCode = "en";
            if (reader.IsStartElement("DefaultLanguageCode"))
            {
                reader.ReadStartElement("DefaultLanguageCode");
                defaultLanguageCode = reader.ReadContentAsString();
                reader.ReadEndElement();
            }

            if (wrrappsWithWorkflow)
            {
                reader.ReadEndElement();  // Workflow
            }

            reader.ReadEndElement();  // * Workflow / customerWorkflow wrapper

            // Checked before BuildGraph because DoBuildGraph reads index 0 first, and an empty
            // list would fail there with an index error instead of this message.
            if (steps.Count < 1)
            {
                throw new InvalidOperationException("Workflow must have main.");
            }

            if (steps.Count != targets.Count)
            {
                throw new InvalidOperationException("steps and targets count must be equal");
            }

            // Assigned only after the whole element is consumed and the graph built, so a failure
            // above leaves main, Guid, Name and language untouched, though AutoLoop and
            // PublicVariableDefinitions may already have changed.
            this.main = BuildGraph(steps, targets, new HashSet<Step>());
            this.Guid = guid;
            // The read list becomes the Steps cache, so writing again reuses the same order and
            // indices, including steps not reachable from main.
            this.steps = steps;
            this.Name = name;
            this.DefaultLanguageCode = defaultLanguageCode; 
        }

        /// <summary>
        /// Writes children in the order ReadXml expects, always emitting AutoLoop,
        /// PublicVariableDefinitions and DefaultLanguageCode but never the inner Workflow wrapper;
        /// the outer element comes from the caller.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            var stopwatch = new System.Diagnostics.Stopwatch();
            writer.WriteStartElement("Guid");
            writer.WriteString(Guid.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Name");
            new XmlSerializer(Name.GetType()).Serialize(writer, Name);
            writer.WriteEndElement();
            
            writer.WriteStartElement("AutoLoop");
            writer.WriteString(XmlConvert.ToString(AutoLoop));
            writer.WriteEndElement();
            
            // A null list is written as an empty array, which reads back as an empty list.
            var defs = PublicVariableDefinitions != null ? PublicVariableDefinitions.ToArray()
                : new PublicVariableDefinition[0];
            writer.WriteStartElement("PublicVariableDefinitions");
            new XmlSerializer(defs.GetType()).Serialize(writer, defs);
            writer.WriteEndElement();

            var steps = Steps.ToList();
            stopwatch.Restart();

            writer.WriteStartElement("Steps");
            new XmlSerializer(steps.GetType()).Serialize(writer, steps);
            writer.WriteEndElement();
            // Each step's Targets become positions in this same list via IndexOf, so steps [A, B]
            // with A→B and B→A give [[1], [0]].
            stopwatch.Restart();

            // create targets-indices lists
            var targets = steps.Select(x => x.Targets.Select(y => steps.IndexOf(y)).ToList()).ToList();

            // Sanity-Check
            if (targets.Any(xs => xs.Any(x => x < 0 || x >= steps.Count)))
            {
                // Reached when a target is not in Steps and IndexOf returned -1, since such an
                // edge has no index to write.
                throw new InvalidOperationException();
            }

            writer.WriteStartElement("Targets");
            new XmlSerializer(targets.GetType()).Serialize(writer, targets);
            writer.WriteEndElement();

            writer.WriteStartElement("DefaultLanguageCode");
            writer.WriteString(DefaultLanguageCode);
            writer.WriteEndElement();
        }
    }

    // exists, because of backwards-compatibility when changing the XML format
    // while revisining / restructering the classes in the Workflow namespace
    public class JsonWorkflowConverter : JsonConverter
    {
        /// <summary>
        /// True for Workflow and for any type it is assignable to, such as object or
        /// IXmlSerializable, so the converter is also offered for those declared types.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType.IsAssignableFrom(typeof(Workflow));
        }

        /// <summary>
        /// Walks tokens in the fixed order WriteJson produces, checking property names only for
        /// AutoLoop and PublicVariableDefinitions, so reordered or extra properties misplace the
        /// reads. Each Deserialize leaves the reader on its value's last token, and each pair of
        /// Reads steps over the next property name onto its value.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            reader.Read();
            reader.Read();
            var guid = serializer.Deserialize<Guid>(reader);
            reader.Read();
            reader.Read();
            var name = serializer.Deserialize<MultilanguageString>(reader);
            reader.Read();
            var autoloop = false;
            // When absent, AutoLoop stays false and the reader is already on the next property
            // name.
            if (reader.TokenType == JsonToken.PropertyName && (string)reader.Value == "AutoLoop")
            {
                reader.Read();
                autoloop = Convert.ToBoolean(reader.Value);
                reader.Read();
            }
            var defs = new PublicVariableDefinition[0];
            if (reader.TokenType == JsonToken.PropertyName && (string)reader.Value == "PublicVariableDefinitions")
            {
                reader.Read();
                defs = serializer.Deserialize<PublicVariableDefinition[]>(reader);
                // The first Read leaves the definitions array, the second moves onto the Steps
                // property name.
                reader.Read();
                reader.Read();
            }
            var steps = serializer.Deserialize<List<Step>>(reader);
            reader.Read();
            reader.Read();
            var targets = serializer.Deserialize<List<List<int>>>(reader);
            reader.Read();
            reader.Read();
            var defaultLanguageCode = serializer.Deserialize<string>(reader);
            reader.Read();



            // Sanity-Check
            if (steps.Count < 1)
            {
                throw new InvalidOperationException("Workflow must have main.");
            }
            if (steps.Count != targets.Count)
            {
                throw new InvalidOperationException("steps and targets count must be equal");
            }
            // Same checks as ReadXml, but the list is not kept, so Steps is recomputed from main
            // on first use.
            var main = Workflow.BuildGraph(steps, targets, new HashSet<Step>());

            // The constructor turns a null or blank language into "en" and a null name into the
            // Guid-based name; a null definitions array becomes an empty list.
            return new Workflow(guid, main, name, defaultLanguageCode)
            {
                AutoLoop = autoloop,
                PublicVariableDefinitions = defs != null
                    ? defs.ToList() : new List<PublicVariableDefinition>()
            };
        }

        /// <summary>
        /// Emits properties in the order ReadJson walks; PublicVariableDefinitions is written even
        /// when null, which reads back as an empty list.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            var workflow = (Workflow) value;

            writer.WriteStartObject();

            writer.WritePropertyName("Guid");
            serializer.Serialize(writer, workflow.Guid);
            writer.WritePropertyName("Name");
            serializer.Serialize(writer, workflow.Name);
            writer.WritePropertyName("AutoLoop");
            serializer.Serialize(writer, workflow.AutoLoop);
            writer.WritePropertyName("PublicVariableDefinitions");
            serializer.Serialize(writer, workflow.PublicVariableDefinitions);

            // Flattened once so the written steps and the target indices share one order.
            var steps = workflow.Steps.ToList();
            writer.WritePropertyName("Steps");
            serializer.Serialize(writer, steps);

            // create targets-indices lists
            var targets = steps.Select(x => x.Targets.Select(y => steps.IndexOf(y)).ToList()).ToList();

            // Sanity-Check
            if (targets.Any(xs => xs.Any(x => x < 0 || x >= steps.Count)))
            {
                throw new InvalidOperationException();
            }

            writer.WritePropertyName("Targets");
            serializer.Serialize(writer, targets);

            writer.WritePropertyName("DefaultLanguageCode");
            serializer.Serialize(writer, workflow.DefaultLanguageCode);

            writer.WriteEndObject();
        }
    }
}
