using ElbeRix.Flow.Server.Export;
using ElbeRix.Framework.Diagnostic.Log;

namespace Exporter.Tests
{
    public class ParsedArgsTests
    {
        [Theory]
        [InlineData("server", "-e", "backup.zip")]   // a path before any flag
        [InlineData("-dbonly", "server", "backup.zip")] // a path after -dbonly
        public void PathWithoutItsFlagGivesInvalidOperation(params string[] args)
        {
            Assert.Equal(ExitCodeEnum.InvalidOperation, ImpExEngine.DoOperation(new NcLoggerEmpty(), new ParsedArgs(args), _ => { }));
        }
    }
}
