/*
 * Checks single, double and floating-point arithmetic by piping one line of Forth to the program
 * through SharpForthRun.Output and matching the start of what it prints. Each . prints a number
 * followed by one space, so the expected strings list the results in the order they are printed.
 */
using Xunit;

namespace SharpForth.Tests
{
    public class CalculateTests
    {
        [Fact]
        public void CalculatesWithSingleDoubleAndFloatingPointWords()
        {
            // 7 3 - 2 * gives 8; 2 lies within 1 to 3, so WITHIN gives -1; 12 D.R prints five
            // spaces of padding to fill 7 columns; 1/4 prints as 0.25.
            string output = SharpForthRun.Output("7 3 - 2 * . 2 1 3 WITHIN . 12 S>D 7 D.R SPACE 1 FLOAT 4 FLOAT F/ F.\n");

            Assert.StartsWith("8 -1      12 0.25 ", output);
        }

        [Fact]
        public void WithinIncludesTheLowerBoundAndExcludesTheUpper()
        {
            Assert.StartsWith("-1 0 0 -1 ", SharpForthRun.Output("1 1 3 WITHIN . 3 1 3 WITHIN . 0 1 3 WITHIN . -1 -2 0 WITHIN .\n"));
        }

        [Fact]
        public void DivisionIsSymmetricExceptFloored()
        {
            // / and MOD truncate toward zero, as SM/REM does: -7 by 2 gives -3 and -1, and -30 by
            // 7 gives -4 and -2. FM/MOD floors instead: -7 by 2 gives -4 and 1, and 7 by -2 gives
            // -4 and -1.
            string output = SharpForthRun.Output("-7 2 / . -7 2 MOD . -10 3 7 */MOD . . -7 S>D 2 SM/REM . . -7 S>D 2 FM/MOD . . 7 S>D -2 FM/MOD . .\n");

            Assert.StartsWith("-3 -1 -4 -2 -3 -1 -4 1 -4 -1 ", output);
        }

        [Fact]
        public void DoubleCellsCarryBetweenTheirCellsAndKeepTheirSign()
        {
            string output = SharpForthRun.Output(
                "-1 0 1 0 D+ D. SPACE 0 1 1 0 D- D. SPACE -1 0 D2* D. SPACE -6 S>D D2/ D. SPACE 65536 65536 UM* D. SPACE "
                + "-3 4 M* D. SPACE -7 S>D 3 M+ D. SPACE -7 S>D DABS D. SPACE -3 S>D 2 S>D D< . 0 1 2 UM/MOD . . 2000000000 2000000000 M* 3 2 M*/ D.\n");

            Assert.StartsWith("4294967296 4294967295 8589934590 -3 4294967296 -12 -4 7 -1 -2147483648 0 6000000000000000000", output);
        }

        [Fact]
        public void ReturnStackPairsKeepTheirOrder()
        {
            Assert.StartsWith("2 1 2 1 5 5 ", SharpForthRun.Output(": T 1 2 2>R 2R@ 2R> ; T . . . . : T2 5 >R R@ R> . . ; T2\n"));
        }

        [Fact]
        public void NumbersAreReadAndPrintedInTheCurrentBase()
        {
            // HEX FF prints FF and OCTAL 17 reads as 15. 12Z is no number in DECIMAL, so it
            // reports Invalid Number.
            string output = SharpForthRun.Output("HEX FF . -1A . -1 U. SPACE DECIMAL 255 . OCTAL 17 DECIMAL . BINARY 101 DECIMAL . 12Z\n");

            Assert.StartsWith("FF -1A FFFFFFFF 255 15 5 ", output);
            Assert.Contains("Error: Invalid Number", output);
        }
    }
}
