/*
 * Checks colon definitions, control structures, loops, compile-time words and data words by piping
 * definitions and their calls through SharpForthRun.Output. The printed numbers are matched from
 * the start of the output.
 */
using Xunit;

namespace SharpForth.Tests
{
    public class DefineTests
    {
        [Fact]
        public void DefinesWordsThatRecurseHoldDataAndRunAsExecutionTokens()
        {
            // FACT calls itself down to 1 and multiplies on the way back, giving 120. The :NONAME
            // token lies below 21, so SWAP puts it on top for EXECUTE, which gives 42.
            string output = SharpForthRun.Output(": FACT DUP 1 > IF DUP 1- RECURSE * THEN ; 5 FACT . VARIABLE V 5 V ! 3 V +! V @ . :NONAME 2 * ; 21 SWAP EXECUTE .\n");

            Assert.StartsWith("120 8 42 ", output);
        }

        [Fact]
        public void ControlStructuresBranchToTheirEnds()
        {
            string output = SharpForthRun.Output(
                ": T1 IF 1 ELSE 2 THEN . ; 0 T1 5 T1 : T2 UNLESS 3 THEN . ; 0 T2 : T3 BEGIN DUP . 1- DUP 0= UNTIL DROP ; 3 T3 "
                + ": T4 BEGIN DUP WHILE DUP . 1- REPEAT DROP ; 2 T4 : T5 0 BEGIN 1+ DUP 5 = IF EXIT THEN AGAIN ; T5 . "
                + ": T6 CASE 1 OF 10 ENDOF 2 OF 20 ENDOF 99 SWAP ENDCASE ; 1 T6 . 2 T6 . 5 T6 .\n");

            // UNLESS takes its branch on a zero flag, so 0 T2 prints 3. T5 leaves its AGAIN loop
            // through EXIT once the count reaches 5. 5 T6 matches no OF, so 99, kept below the
            // selector by SWAP, is what remains after ENDCASE.
            Assert.StartsWith("2 1 3 3 2 1 2 1 5 10 20 99 ", output);
        }

        [Fact]
        public void LoopsKeepTheirLimitsIndexesAndLeave()
        {
            string output = SharpForthRun.Output(
                ": T1 2 0 DO 2 0 DO J . I . LOOP LOOP ; T1 : T2 10 0 DO I DUP . 3 = IF LEAVE THEN LOOP ; T2 "
                + ": T3 0 0 ?DO I . LOOP 99 . ; T3 : T4 0 10 DO I . -3 +LOOP ; T4 : T5 9 0 DO I 2 = IF UNLOOP EXIT THEN I . LOOP ; T5 RDEPTH .\n");

            // In T4, -3 +LOOP counts 10 7 4 1 and stops once the index crosses the limit 0. In T5,
            // UNLOOP drops the loop's frame before EXIT, so RDEPTH prints 0 at the end.
            Assert.StartsWith("0 0 0 1 1 0 1 1 0 1 2 3 99 10 7 4 1 0 1 0 ", output);
        }

        [Fact]
        public void ImmediateWordsRunWhileCompiling()
        {
            string output = SharpForthRun.Output(
                ": I1 POSTPONE DUP ; IMMEDIATE : U1 5 I1 * ; U1 . : U2 [ 3 4 + ] LITERAL [ 1 2 ] 2LITERAL ; U2 . . . "
                + ": U3 ['] DUP ; 6 U3 EXECUTE * . S\" 2 3 +\" EVALUATE . STATE @ .\n");

            // I1 is immediate, so it compiles DUP into U1, which then gives 5*5. U2 prints 2 1
            // before 7 because the 2LITERAL pair lies on top. STATE reads 0 once compiling has
            // ended.
            Assert.StartsWith("25 2 1 7 36 5 0 ", output);
        }

        [Fact]
        public void DataWordsKeepTheirValues()
        {
            string output = SharpForthRun.Output(
                "10 CONSTANT TEN TEN . 7 VALUE SEVEN 9 TO SEVEN SEVEN . 2 +TO SEVEN SEVEN . : SETV 100 TO SEVEN 5 +TO SEVEN ; SETV SEVEN . "
                + "1 2 2CONSTANT TC TC . . 2VARIABLE DV 3 4 DV 2! DV 2@ . . CREATE CR1 11 , 22 , CR1 CELL+ @ .\n");

            // SETV runs TO and +TO inside a definition: 100 plus 5 gives 105.
            Assert.StartsWith("10 9 11 105 2 1 4 3 22 ", output);
        }

        [Fact]
        public void DoesGivesCreatedWordsTheirCode()
        {
            string output = SharpForthRun.Output(
                ": MKC CREATE , DOES> @ ; 77 MKC SEVENTY-SEVEN SEVENTY-SEVEN . "
                + ": ARR CREATE CELLS ALLOT DOES> SWAP CELLS + ; 5 ARR A 42 3 A ! 7 0 A ! 3 A @ . 0 A @ .\n");

            // Each ARR child adds the index times the cell size to its own address, so elements 3
            // and 0 hold 42 and 7 separately.
            Assert.StartsWith("77 42 7 ", output);
        }
    }
}
