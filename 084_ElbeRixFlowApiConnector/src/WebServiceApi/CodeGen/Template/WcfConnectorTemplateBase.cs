namespace ElbeRix.Flow.ApiConnector.WebServiceApi.CodeGen.Template
{
    using System.CodeDom.Compiler;
    using System.Text;

    /// <summary>
    /// Base of the preprocessed text template: the text written so far and the errors the
    /// generation met.
    /// </summary>
    public class WcfConnectorTemplateBase
    {
        protected StringBuilder GenerationEnvironment { get; } = new StringBuilder();

        public CompilerErrorCollection Errors { get; } = new CompilerErrorCollection();

        public void Write(string textToAppend)
        {
            GenerationEnvironment.Append(textToAppend);
        }

        public void WriteLine(string textToAppend)
        {
            GenerationEnvironment.AppendLine(textToAppend);
        }
    }
}
