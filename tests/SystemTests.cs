/*
 * Checks SEE and SYNTAX, the hidden and immediate flags, FORGET and MARKER, error recovery and
 * system queries by piping Forth through SharpForthRun.Output. Most assertions look for fragments,
 * since the text between them holds listings and messages.
 */
using Xunit;

namespace SharpForth.Tests
{
    public class SystemTests
    {
        [Fact]
        public void InspectsTheDictionaryAndGoesOnAfterAnError()
        {
            string output = SharpForthRun.Output(
                ": SQ DUP * ; SEE SQ : ST S\" abcd\" TYPE ; SEE ST SYNTAX BLANK SPACE SET BLANK SPACE SYNTAX NOPE SET 5 "
                + ": SS SEE DUP ; IMMEDIATE : X SS ; 5 .\n");

            Assert.Contains(": SQ DUP * ;", output);
            Assert.Contains("BLANK ( c-addr u -- ) STRING ( String ) ", output);
            Assert.Contains(": ST \"abcd\" TYPE ;", output);
            // SS is immediate, so its SEE runs while X is compiling and is reported as an error.
            // The last line still prints 5 afterwards.
            Assert.Contains("Error: 'NOPE' is undefined.\n( n/a ) ( n/a ) \nError: SEE invoked in COMPILE_MODE.\n5 SharpForth is shutting down.", output);
        }

        [Fact]
        public void HiddenAndImmediateFlagsToggle()
        {
            string output = SharpForthRun.Output(
                ": A1 1 ; : A2 2 ; HIDE A1 WORDS LATEST @ HIDDEN A2 LATEST @ HIDDEN A2 . : I3 IMMEDIATE 33 ; : U3 I3 ; . STATE @ .\n");

            // After HIDE A1, WORDS starts with the newest visible word, A2, and leaves A1 out. I3
            // makes itself immediate, so compiling U3 runs it and leaves the 33 that is printed
            // later.
            Assert.StartsWith("A2 >NUMBER ", output);
            Assert.DoesNotContain(" A1 ", output);
            Assert.Contains("Error: 'A2' is undefined.", output);
            Assert.Contains("Invalid Number\n2 33 0 ", output);
        }

        [Fact]
        public void ForgetAndMarkerRemoveWhatFollowsButNoBuiltInWord()
        {
            string output = SharpForthRun.Output(
                ": A1 1 ; : A2 2 ; : A3 3 ; FORGET A2 A1 . A3\nMARKER MK : GONE 4 ; MK GONE\nFORGET DUP 5 DUP . .\n");

            // FORGET A2 removes both A2 and the later A3, which makes 2 words, and keeps A1.
            // Running MK removes GONE. FORGET DUP is refused, so DUP still works afterwards.
            Assert.Contains("Forgot 2 Word(s)1 \nError: 'A3' is undefined.", output);
            Assert.Contains("Error: 'GONE' is undefined.", output);
            Assert.Contains("Error: Cannot forget BUILT-IN Words.", output);
            Assert.Contains("5 5 ", output);
        }

        [Fact]
        public void EachErrorIsReportedAndTheInterpreterGoesOn()
        {
            string output = SharpForthRun.Output(
                "12Q DROP 1 .\n. 2 .\n1 2 ABORT DEPTH .\n1 ABORT\" typed\" 3 .\n: T 0 ABORT\" zero\" 1 ABORT\" one\" ; T 4 .\n1 0 / 5 .\n");

            // ABORT empties the data stack, so DEPTH prints 0. Each ABORT" message shows a code in
            // brackets and its text. In T, 0 ABORT" zero" passes and the interpreter reaches the
            // next one.
            Assert.Contains("Error: Invalid Number\n1 \nError: Cannot Pop from Empty Parameter Stack.\n2 0 \nError: [-2] - 'typed' 3 \nError: [1] - 'one' 4 ", output);
            // Division by zero is reported as a .NET exception, followed by a stack-trace line,
            // and the line then goes on to print 5.
            Assert.Contains("Error: .NET Exception - Attempted to divide by zero.\n\nError:                  mscorlib at System.Math.DivRem", output);
            Assert.EndsWith("5 SharpForth is shutting down.\n", output);
        }

        [Fact]
        public void SystemWordsAnswer()
        {
            string output = SharpForthRun.Output(
                "TRACEON TRACE @ TRACEOFF TRACE @ . . VERSION . : T RDEPTH . ; T S\" /PAD\" ENVIRONMENT? . . S\" NOPE\" ENVIRONMENT? . TIME&DATE DEPTH . DROPALL TERM-WIDTH . EMIT? . "
                + "S\" MAX-D\" ENVIRONMENT? . D. SPACE S\" MAX-UD\" ENVIRONMENT? . U. SPACE U. SPACE S\" MAX-CHAR\" ENVIRONMENT? . . S\" FLOATING-STACK\" ENVIRONMENT? . . "
                + "S\" DOUBLE\" ENVIRONMENT? . . : R DUP IF 1- RECURSE THEN ; TRACEON 20 R TRACEOFF .\n");

            // TRACE reads -1 after TRACEON and 0 after TRACEOFF, and they print in reverse order.
            // A known ENVIRONMENT? query answers its value and -1 (/PAD gives 1024); an unknown
            // one gives only 0. TIME&DATE pushes 6 values.
            Assert.StartsWith("0 -1 100 1 -1 1024 0 6 80 -1 -1 9223372036854775807 -1 4294967295 4294967295 -1 127 -1 65536 -1 -1 0 ", output);
        }
    }
}
