/*
 * Splits a text template into literal parts and brace-delimited FlowScript expressions, kept as an
 * ordered Segment array. ParseSegments turns text into segments, and ToString turns segments back
 * into text with the braces restored; the JSON String property and ReadXml rely on these.
 * Expression segments can be checked against a variable space, searched for symbols and
 * references, and resolved to trinkets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Workflow.Variables;
using ElbeRix.Common;
using ElbeRix.Workflow.Scripting;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting.Compilation;
using System.Collections;
using Newtonsoft.Json;
using System.Threading.Tasks;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Variables
{
    [Serializable, JsonObject (MemberSerialization.OptIn)]
    [XmlInclude (typeof (VariableString.StringSegment)),
    XmlInclude (typeof (VariableString.ExpressionSegment))]
    public class VariableString: IXmlSerializable, IExpressionContainer, IVariableString
    {
        #region Fields
        
        /// <summary>
        /// Read this through Segments, which replaces a null array with an empty one.
        /// </summary>
        private Segment[] segments;

        #endregion

        #region Properties

        public Segment[] Segments {
            get { return segments ?? (this.segments = new Segment[0]); }
        }

        public bool IsSingleExpression {
            get {
                // True for "{x}" only; " {x}" starts with a literal segment and so returns false.
                return Segments.Count () == 1 && Segments.First() is ExpressionSegment;
            }
        }

        public bool ContainsExpression {
            get { return Segments.OfType<ExpressionSegment> ().Any(); }
        }

        /// <summary>
        /// JSON round-trips through this text: the getter calls ToString and the private setter
        /// reparses the text.
        /// </summary>
        [JsonProperty]
        public string String {
            get { return ToString(); }
            private set { segments = ParseSegments(value).ToArray(); }
        }
        #endregion

        #region Ctors

        public VariableString ()
        {
            segments = new Segment[0];
        }

        public VariableString (string str)
        {
            segments = ParseSegments (str).ToArray ();
        }

        #endregion

        #region Methods
        
        public void CheckExpressions (WorkflowVariableCollection variableSpace)
        {
            CheckExpressions (variableSpace, null);
        }

        /// <summary>
        /// Every expression is checked before the return-type rule runs, and only the first
        /// non-simple return is reported.
        /// </summary>
        public void CheckExpressions (WorkflowVariableCollection variableSpace, VariableUsage scope)
        {
            foreach (var segment in Segments.OfType<ExpressionSegment>())
                segment.Expression.Check(variableSpace, scope);

            var wrongExpression = Segments.OfType<ExpressionSegment> ().FirstOrDefault (x => x.Expression.ReturnVariable.Type != WorkflowVariable.VariableType.Simple);
            if (wrongExpression != null)
                throw new SyntaxException ("Inline expressions must return a simple value (string, number, date or boolean); the expression {" + wrongExpression.Expression.Code + "} returns a " + wrongExpression.Expression.ReturnVariable.Type.ToString ().ToLower (), null);
        }

        /// <summary>
        /// The Select is lazy, so each Task.Run starts only when the loop reaches it, and it is
        /// awaited before the next one starts; the checks therefore run one after another. Only
        /// Check runs here; the simple-return rule of CheckExpressions is not applied.
        /// </summary>
        public async Task CheckExpressionsAsync (WorkflowVariableCollection variableSpace, VariableUsage scope = null)
        {
            foreach (var t in Segments.OfType<ExpressionSegment>().Select(x => Task.Run(() => x.Expression.Check(variableSpace, scope))))
                await t.ConfigureAwait(false);
        }

        [Serializable, XmlInclude (typeof (VariableString.StringSegment)),
        XmlInclude (typeof (VariableString.ExpressionSegment))]
        public abstract class Segment
        {
            public abstract Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler);

            /// <summary>
            /// Length is the size of the segment's text as ToString renders it.
            /// </summary>
            [XmlIgnore, JsonIgnore]
            public abstract int Length { get; }
        }

        [Serializable]
        public class StringSegment: Segment
        {
            public string Value { get; set; }

            /// <summary>
            /// Always writes xml:space="preserve" so that whitespace in Value survives XML. The
            /// empty setter lets the serializer read the attribute back with no effect.
            /// </summary>
            [XmlAttribute ("space", Namespace = "http://www.w3.org/XML/1998/namespace")]
            public string XmlSpaceAttribute {
                get { return "preserve"; }
                set {}
            }

            public override string ToString ()
            {
                return Value;
            }

            [XmlIgnore, JsonIgnore]
            public override int Length { get { return Value.Length; } }

			/// <summary>
			/// The literal is wrapped in a StringTrinket and returned as an already completed task.
			/// </summary>
			public override async Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
			{
				return new StringTrinket (Value);
			}
        }

        [Serializable]
        public class ExpressionSegment: Segment
        {
            public FlowScriptExpression Expression { get; set; }

            public override string ToString ()
            {
                return "{" + Expression.Code + "}";
            }

            [XmlIgnore, JsonIgnore]
            public override int Length { get { return Expression.Code.Length + 2; } }

			public override Task<Trinket> ResolveAsync (IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
			{
				return Task.Run (() => Expression.Evaluate (trinkets, workflowTaskScheduler));
			}
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Scans the text once while tracking brace depth. Only braces that move the depth between
        /// 0 and 1 split segments, so nested braces stay inside one expression. For "Hi {name}!",
        /// the brace at 3 yields the literal "Hi ", the closing brace at 8 yields the expression
        /// "name", and the tail yields "!". A stray "}" at depth 0 drops the depth to -1, so the
        /// next "{" only brings it back to 0 and does not open an expression.
        /// </summary>
        private IEnumerable<Segment> ParseSegments (string s)
        {
            var parser = new TextParser (s);
            int braceDepth = 0;
            int lastPosition = 0;
            while (!parser.EndOfText) {
                char c = parser.Peek ();
                switch (c) {
                    case '{':
                        if (++braceDepth == 1) {
                            if (parser.Position > lastPosition)
                                yield return new StringSegment { Value = parser.Extract (lastPosition, parser.Position) };
                            lastPosition = parser.Position;
                        }
                        break;
                    case '}':
                        if (--braceDepth == 0) {
                            yield return new ExpressionSegment { Expression = new FlowScriptExpression (parser.Extract (lastPosition + 1, parser.Position))};
                            lastPosition = parser.Position + 1;
                        } 
                        break;
                        
                }
                parser.MoveAhead ();
            }
            // Any text after the last closing brace, or from an unclosed opening brace onward with
            // the brace included, becomes a final literal.
            if (parser.Position > lastPosition)
                yield return new StringSegment{Value = parser.Extract (lastPosition)};
        }

        public FlowScriptExpression GetSingleExpression ()
        {
            if (! IsSingleExpression)
                throw new InvalidOperationException ("This is a composite string, not a single expression");
            return ((ExpressionSegment) Segments.First ()).Expression;
        }

        #endregion

        #region IExpressionContainer Members

        public IEnumerable<string> AllSymbols
        {
            // Distinct keeps a symbol that several expressions use from appearing more than once.
            get { return Segments.OfType<ExpressionSegment>()
                .SelectMany (s => s.Expression.FindAllValueSymbols()).Distinct (); }
        }

        public IEnumerable<WorkflowVariableReference> VariableReferences
        {
            get { return Segments.OfType<ExpressionSegment>().SelectMany (s => s.Expression.VariableReferences).Distinct (); }
        }

        #endregion

        public override string ToString ()
        {
            // Aggregate throws on an empty sequence, so the Any check returns an empty string
            // instead.
            return Segments.Any() ?
                Segments.Select (s => s.ToString ()).Aggregate ((sum, next) => sum + next): "";
        }

        public XmlSchema GetSchema ()
        {
            return null;
        }

        /// <summary>
        /// Accepts two layouts: a Segments child holding the serialized array, as WriteXml
        /// produces, or plain template text parsed with ParseSegments. ReadStartElement fully
        /// consumes a self-closing element, so in that case no end element is read and the segments
        /// stay unchanged.
        /// </summary>
        public void ReadXml (XmlReader reader)
        {
            reader.MoveToContent ();
            var isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement ();
            if (!isEmptyElement) {
                if (reader.IsStartElement ("Segments")) {

                    reader.ReadStartElement ("Segments");
                    reader.MoveToContent ();
                    this.segments = XmlSerializerFactory<Segment[]>.Deserialize (reader);
                    reader.ReadEndElement ();
                } else {
                    var s = reader.ReadContentAsString ();
                    this.segments = ParseSegments (s).ToArray ();
                }
                reader.ReadEndElement ();
            }
        }

        /// <summary>
        /// Always writes the Segments layout rather than plain text, and ReadXml reads that layout
        /// back.
        /// </summary>
        public void WriteXml (XmlWriter writer)
        {
            writer.WriteStartElement ("Segments");
            XmlSerializerFactory<Segment[]>.Serialize(writer, this.segments);
            writer.WriteEndElement ();
        }
    }
}
