/*
 * Runs the program on three lines of piped input and checks the welcome, the loaded word count,
 * both results, the shutdown message at the end of input and an exit code of 0.
 */
using Xunit;

namespace SharpForth.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsWithEveryWordLoadedRunsPipedForthAndEndsAtTheEndOfInput()
        {
            string output = SharpForthRun.Run(": SQ DUP * ;\n7 SQ .\n2 3 + .\n", "", out int exitCode);

            Assert.Contains("Welcome to SharpForth", output);
            Assert.Contains("Loaded: 309 Words.", output);
            Assert.Contains("#4th>", output);
            Assert.Contains("49 5 SharpForth is shutting down.", output);
            Assert.DoesNotContain("Error", output);
            Assert.Equal(0, exitCode);
        }
    }
}
