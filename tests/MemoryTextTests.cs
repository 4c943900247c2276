/*
 * Checks memory, character, pictured-number and input-parsing words by running Forth through
 * SharpForthRun.Output and matching the start of what is printed.
 */
using Xunit;

namespace SharpForth.Tests
{
    public class MemoryTextTests
    {
        [Fact]
        public void WritesReadsAndPrintsMemoryAndText()
        {
            // .FSTACK lists the float stack from the top, so 2 comes before 1.
            string output = SharpForthRun.Output("CREATE BUF 8 ALLOT S\" Hello\" BUF 1+ SWAP MOVE BUF 1+ 5 TYPE SPACE 42 . .\" done\" 1 FLOAT 2 FLOAT .FSTACK\n");

            Assert.StartsWith("Hello 42 done( 2.000000E+000 1.000000E+000 ) ", output);
        }

        [Fact]
        public void CellsHoldTheirBytesLowFirstAndUnknownMemoryTypesAreReported()
        {
            string output = SharpForthRun.Output(
                "CREATE B 8 ALLOT 65 B C! 66 B 1+ C! B @ . B 1+ C@ . 1 B 4 + ! 2 B 4 + +! 1 B 4 + -! B 4 + @ . "
                + "WORD xy DROP C@ . HEX 40000000 @ . 80000000 1 TYPE DECIMAL\n");

            // 65 and 66 are the low two bytes of B's cell, so B @ gives 65+66*256, which is 16961.
            // 1, then +! 2, then -! 1 leaves 2. The two hexadecimal addresses print
            // not-implemented messages for memory types 1 and 2 rather than failing.
            Assert.StartsWith("16961 66 2 120 MemoryType 1 Not Implemented0 MemoryType 2 Not Implemented", output);
        }

        [Fact]
        public void OverlappingMovesCopyInTheirDirection()
        {
            string output = SharpForthRun.Output(
                "CREATE S1 8 ALLOT : ABC S\" abcdef\" S1 SWAP MOVE ; "
                + "ABC S1 S1 2 + 3 CMOVE S1 6 TYPE SPACE ABC S1 S1 1+ 4 CMOVE> S1 6 TYPE SPACE "
                + "ABC S1 S1 1+ 4 MOVE S1 6 TYPE SPACE ABC S1 1+ S1 4 MOVE S1 6 TYPE\n");

            // Starting from "abcdef": CMOVE copies the lowest byte first, so copying to S1+2
            // repeats "ab" and gives ababaf; CMOVE> copies the highest byte first and gives
            // aabcdf. MOVE matches either direction, so the overlap never copies a byte it has
            // already overwritten.
            Assert.StartsWith("ababaf aabcdf aabcdf bcdeef", output);
        }

        [Fact]
        public void DictionaryPointerFollowsWhatIsReserved()
        {
            string output = SharpForthRun.Output(
                "HERE CREATE X 10 ALLOT HERE X - . HERE 7 , HERE SWAP - . HERE 1 C, HERE SWAP - . ALIGN HERE 3 AND . "
                + "CREATE F 8 ALLOT F 8 42 FILL F 1+ 2 ERASE F 3 + 2 BLANK F 6 TYPE 3 F C! F COUNT . F 1+ F C@C! F C@ . "
                + "WORD .abc DROP 3 OVER C! COUNT TYPE\n");

            // 10 ALLOT moves HERE 12 bytes past X, a whole number of cells; , moves it 4, C, moves
            // it 1, and ALIGN brings it back to a multiple of 4. FILL with 42 writes asterisks,
            // ERASE writes zeros and BLANK writes spaces.
            Assert.StartsWith("12 4 1 0 *\0\0  *3 0 abc", output);
        }

        [Fact]
        public void PicturedNumbersHoldEveryDigitAndTheSign()
        {
            string output = SharpForthRun.Output(
                "0 S>D <# #S #> TYPE SPACE -123 DUP ABS S>D <# #S ROT SIGN #> TYPE SPACE 255 S>D HEX <# #S #> TYPE DECIMAL SPACE "
                + "1234567 S>D <# # # # 44 HOLD #S #> TYPE\n");

            // 0 #S still yields one digit. The three # and then 44 HOLD put a comma after the
            // lowest three digits, giving 1234,567.
            Assert.StartsWith("0 -123 FF 1234,567", output);
        }

        [Fact]
        public void InputWordsReadFromTheInputStream()
        {
            string output = SharpForthRun.Output(
                "CREATE BUF 20 ALLOT BUF 20 ACCEPT\nhello world\n. BUF 11 TYPE SPACE BUF 3 ACCEPT abc . BUF 3 TYPE SPACE BUF 0 ACCEPT . BUF 10 EXPECT\nxyz\nSPAN @ . "
                + "CHAR | PARSE a b| TYPE SPACE WORD DUP FIND 0> . 0 0 S\" 12x\" >NUMBER . DROP D. SPACE S\" 456\" NUMBER . . "
                + ": T SAVE-INPUT RESTORE-INPUT . ; T ( comment ) 1 2 + . \\ 9 .\nSOURCE-ID . 1 0 0 FIND . .\n");

            // ACCEPT reads the text that follows it in the input and returns its length, up to the
            // given maximum: 11, 3 and 0 here. >NUMBER stops at the x of 12x, leaving 1 character
            // unconverted and 12 in the double.
            Assert.StartsWith("11 hello world 3 abc 0 3 a b -1 1 12 0 456 0 3 0 0 1 ", output);
        }
    }
}
