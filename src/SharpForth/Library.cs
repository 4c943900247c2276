/*
 * Supplies the text of library Forth words as C# strings, one static field per word, each tagged
 * with attributes giving a name, a word-set value, a list of other word names and a stack-effect
 * string. A word's text can only use words that already exist. Any text that contains ( ... )
 * comments therefore needs ( itself defined first, and ( and the words it uses are written without
 * comments. The compile-time words share one branch convention: a compiled offset equals the
 * target address minus the address of the offset cell. IF, ELSE and WHILE leave placeholder
 * addresses on the data stack for THEN and REPEAT to patch, DO and ?DO leave the loop start and a
 * 0|1 kind flag for LOOP and +LOOP, and LEAVE records its placeholders in the LEAVE-SP array for
 * RESOLVE-LEAVES.
 */
using System.Linq;

namespace SharpForth
{
    public static class Library
    {
        /// <summary>
        /// Hands c-addr, u and the 32 pushed by BL to FILL, so u bytes from c-addr become spaces.
        /// </summary>
        [WordName("BLANK")]
        [WordSet(WordSets.STRING)]
        [Depends("(")]
        [Depends("FILL")]
        [Depends("BL")]
        [Syntax("( c-addr u -- )")]
        internal static string BLANK =
": BLANK ( c-addr u -- ) BL FILL ;\n";

        /// <summary>
        /// Fetches the cell at addr with @ and prints it with ., consuming the address and leaving
        /// nothing.
        /// </summary>
        [WordName("?")]
        [WordSet(WordSets.TOOLS)]
        [Depends("(")]
        [Depends("@")]
        [Depends(".")]
        [Syntax("( -- )")]
        internal static string QUESTION =
"  ( ? fetches the integer at an address and prints it. )\n"
+ ": ? ( addr -- ) @ . ;\n";

        /// <summary>
        /// Subtracts 48, the code of '0', and maps values above 16 down by 7 so that 'A'..'Z' land
        /// on 10 upward. Example: '7' base 10 gives 7, then TUCK makes 7 10 7, and 10&lt;=7 is
        /// false, so it leaves 7 TRUE. 'F' base 16 gives 22-7=15, leaving 15 TRUE. Lowercase 'a'
        /// gives 42, and 16&lt;=42 leaves 42 FALSE. A character below '0' takes the first exit,
        /// which leaves base FALSE.
        /// </summary>
        [WordName("DIGIT")]
        [WordSet(WordSets.LEGACY)]
        [Depends("(")]
        [Depends("SWAP")]
        [Depends("DUP")]
        [Depends("0<")]
        [Depends("IF")]
        [Depends("DROP")]
        [Depends("FALSE")]
        [Depends("EXIT")]
        [Depends("THEN")]
        [Depends(">")]
        [Depends("-")]
        [Depends("TUCK")]
        [Depends("<=")]
        [Depends("TRUE")]
        [Syntax("( char base -- u valid )")]
        internal static string DIGIT =
": DIGIT ( char base -- u valid )\n"
+ "  SWAP 48 -\n"
+ "  DUP 0< IF DROP FALSE EXIT THEN\n"
+ "  DUP 16 > IF 7 - THEN\n"
+ "  TUCK <= IF FALSE EXIT THEN\n"
+ "  TRUE\n"
+ ";\n";

        /// <summary>
        /// Runs KEY and leaves the character it returns.
        /// </summary>
        [WordName("INKEY")]
        [WordSet(WordSets.LEGACY)]
        [Depends("KEY")]
        [Syntax("( -- c )")]
        internal static string INKEY =
": INKEY KEY ;\n";

        /// <summary>
        /// Reserves 32 cells and makes the first cell point at the block itself. That cell is the
        /// stack pointer for pending LEAVE placeholders: LEAVE advances it by one cell before
        /// storing an address, and RESOLVE-LEAVES steps it back. When it equals LEAVE-SP, the stack
        /// is empty.
        /// </summary>
        [WordName("LEAVE-SP")]
        [WordSet(WordSets.LEGACY)]
        [Depends("CELLS")]
        [Depends("ALLOT")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string LEAVE_SP =
"CREATE LEAVE-SP 32 CELLS ALLOT\n"
+ "LEAVE-SP LEAVE-SP !\n";

        /// <summary>
        /// Behaves as 0=: zero becomes true and any nonzero value becomes false. UNLESS compiles it
        /// in front of IF.
        /// </summary>
        [WordName("NOT")]
        [WordSet(WordSets.LEGACY)]
        [Depends("0=")]
        [Syntax("( -- )")]
        internal static string NOT =
": NOT 0= ;\n";

        /// <summary>
        /// Runs at compile time right after (LOOP) or (+LOOP) is compiled, with here being the
        /// address just after (DO). Both paths compile here-HERE as the backward offset to the loop
        /// body. For ?DO, here minus 2 cells is the 0BRANCH placeholder that ?DO compiled before
        /// (DO). That placeholder is patched with HERE minus its address, so an equal start and
        /// limit jump past the whole loop. The here value stays on the stack for RESOLVE-LEAVES.
        /// </summary>
        [WordName("RESOLVE-DO")]
        [WordSet(WordSets.LEGACY)]
        [Depends("(")]
        [Depends("IF")]
        [Depends("IF")]
        [Depends("DUP")]
        [Depends("HERE")]
        [Depends("-")]
        [Depends("CELLS")]
        [Depends("OVER")]
        [Depends("SWAP")]
        [Depends("!")]
        [Depends("ELSE")]
        [Depends(",")]
        [Depends("THEN")]
        [Syntax("( here 0|1 -- here )")]
        internal static string RESOLVE_DO =
"(\n"
+ "  RESOLVE-DO Back fill offset of ?DO or DO depending whether top of stack is 1 or 0.\n"
+ ")\n"
+ ": RESOLVE-DO ( here 0|1 -- here )         \n"
+ "    IF ( ?DO )                            \n"
+ "        DUP HERE - ,                      \n"
+ "        DUP 2 CELLS - HERE OVER - SWAP !  \n"
+ "    ELSE ( DO )                           \n"
+ "        DUP HERE - ,                      \n"
+ "    THEN                                  \n"
+ ";\n";

        /// <summary>
        /// Pops and patches every recorded LEAVE placeholder whose address is above here, the start
        /// of the loop being closed. It stops when an entry belongs to an outer loop or when the
        /// pointer is back at LEAVE-SP. Each placeholder gets HERE minus its own address, so the
        /// branch lands after the loop's backward offset. This is why LOOP runs RESOLVE-DO first.
        /// The final DROP removes here.
        /// </summary>
        [WordName("RESOLVE-LEAVES")]
        [WordSet(WordSets.LEGACY)]
        [Depends("(")]
        [Depends("BEGIN")]
        [Depends("LEAVE-SP")]
        [Depends("@")]
        [Depends("OVER")]
        [Depends(">")]
        [Depends("AND")]
        [Depends("WHILE")]
        [Depends("HERE")]
        [Depends("-")]
        [Depends("!")]
        [Depends("CELLS")]
        [Depends("NEGATE")]
        [Depends("+!")]
        [Depends("REPEAT")]
        [Depends("DROP")]
        [Syntax("RESOLVE-LEAVES ( here -- )")]
        internal static string RESOLVE_LEAVES =
": RESOLVE-LEAVES ( here - )         \n"
+ "    BEGIN                           \n"
+ "        LEAVE-SP @ @ OVER >         \n"
+ "        LEAVE-SP @ LEAVE-SP > AND   \n"
+ "    WHILE                           \n"
+ "        HERE LEAVE-SP @ @ - LEAVE-SP @ @ !  \n"
+ "        1 CELLS NEGATE LEAVE-SP +!          \n"
+ "    REPEAT                          \n"
+ "    DROP                            \n"
+ ";\n";

        /// <summary>
        /// Passes c-addr and u straight to TYPE.
        /// </summary>
        [WordName("TELL")]
        [WordSet(WordSets.LEGACY)]
        [Depends("(")]
        [Depends("TYPE")]
        [Syntax("( c-addr u -- )")]
        internal static string TELL =
": TELL ( c-addr u -- ) TYPE ;\n";

        /// <summary>
        /// At compile time, compiles NOT and then runs IF's compile-time action through [COMPILE].
        /// The result is NOT IF, so the following code runs only when the flag is zero, and THEN
        /// patches the placeholder as usual.
        /// </summary>
        [WordName("UNLESS")]
        [WordSet(WordSets.LEGACY)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("NOT")]
        [Depends("[COMPILE]")]
        [Depends("IF")]
        [Syntax("( -- )")]
        internal static string UNLESS =
": UNLESS IMMEDIATE ['] NOT , [COMPILE] IF ;\n";

        /// <summary>
        /// Divides by BASE until the quotient is zero, adding 1 per recursion level. Example, base
        /// 10, 255: 255/10=25 recurses, 25/10=2 recurses, and 2/10=0 returns 1, giving 1+1+1=3.
        /// Zero also gives 1, so any value is at least one character wide.
        /// </summary>
        [WordName("UWIDTH")]
        [WordSet(WordSets.LEGACY)]
        [Depends("(")]
        [Depends("BASE")]
        [Depends("@")]
        [Depends("/")]
        [Depends("?DUP")]
        [Depends("IF")]
        [Depends("RECURSE")]
        [Depends("1+")]
        [Depends("ELSE")]
        [Depends("THEN")]
        [Syntax("( u -- width )")]
        internal static string U_WIDTH =
"  ( This word returns the width (in characters) of an unsigned number in the current base )\n"
+ ": UWIDTH                   ( u -- width )\n"
+ "    BASE @ /               ( rem quot )\n"
+ "    ?DUP IF                ( if quotient <> 0 then )\n"
+ "        RECURSE 1+         ( return 1+recursive call )\n"
+ "    ELSE\n"
+ "        1                  ( return 1 )\n"
+ "    THEN\n"
+ ";\n";

        /// <summary>
        /// Stores 2 into BASE. U., UWIDTH, DIGIT and &gt;NUMBER all read BASE with @, so they work
        /// in binary until another word stores a new base.
        /// </summary>
        [WordName("BINARY")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("(")]
        [Depends("BASE")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string BINARY =
": BINARY 2 BASE ! ;\n";

        /// <summary>
        /// Each text line compiles as a ." string followed by CR. The C# escape \" yields a bare
        /// quote in the Forth text, and that quote ends the printed string.
        /// </summary>
        [WordName("HELP")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("CR")]
        [Depends(".\"")]
        [Syntax("( -- )")]
        internal static string HELP =
": HELP CR\n"
+ " .\" HELP word \" CR\n"
+ " CR\n"
+ " .\" This forth supports a single line editor for your commands and \" CR\n"
+ " .\" supports the following editing keys: \" CR\n"
+ " CR\n"
+ " .\"   · The Ins key toggles character insert/overwrite mode of the editor. \" CR\n"
+ " .\"   · The Backspace key deletes the key to the left of the keyboard cursor, \" CR\n"
+ " .\"     moving the cursor and all chars to the right of the cursor left one \" CR\n"
+ " .\"     position. \" CR\n"
+ " .\"   · The Backspace key deletes the char under the cursor\" CR\n"
+ " .\"   · Left and right arrow keys allow you to move the keyboard cursor in your \" CR\n"
+ " .\"     command. \" CR\n"
+ " .\"   · Up and down arrow keys allow you to recall commands already entered \" CR\n"
+ " .\"     for further editing and execution. \" CR\n"
+ " CR\n"
+ " .\" NOTES: \" CR\n"
+ " .\"   · Command line history is lost upon Quitting the system. \" CR\n"
+ " .\"   · You can quit this Forth with the BYE word. \" CR\n"
+ " .\"   · This forth is case sensitive. \" CR CR\n"
+ ";\n";

        /// <summary>
        /// Stores 8 into BASE, the same way as BINARY, DECIMAL and HEX.
        /// </summary>
        [WordName("OCTAL")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("(")]
        [Depends("BASE")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string OCTAL =
": OCTAL 8 BASE ! ;\n";

        /// <summary>
        /// [CHAR] compiles the code of A, 65, as a literal. U. adds it to digit values of 10 and
        /// above.
        /// </summary>
        [WordName("'A'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- 65 )")]
        internal static string TICK_A_TICK =
": 'A' [CHAR] A ;\n";

        /// <summary>
        /// [ switches to interpreting, CHAR reads the code of : at definition time, ] resumes
        /// compiling, and LITERAL compiles that code. The result matches what [CHAR] would give.
        /// </summary>
        [WordName("':'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[")]
        [Depends("CHAR")]
        [Depends("[")]
        [Depends("LITERAL")]
        [Syntax("( -- )")]
        internal static string TICK_COLON_TICK =
": ':' [ CHAR : ] LITERAL ;\n";

        /// <summary>
        /// The C# escape \\ puts a single backslash into the Forth text, so the word's name is the
        /// four characters ' \ r '. It pushes 13, which CR emits first.
        /// </summary>
        [WordName("'\\r'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Syntax("( -- 13 )")]
        internal static string TICK_CR_TICK =
": '\\r' 13 ;\n";

        /// <summary>
        /// Pushes the character code of . as a compiled literal.
        /// </summary>
        [WordName("'.'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- )")]
        internal static string TICK_DOT_TICK =
": '.' [CHAR] . ;\n";

        /// <summary>
        /// Pushes 123, the code of {, through a [CHAR] literal.
        /// </summary>
        [WordName("'{'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- 123 )")]
        internal static string TICK_LBRACE_TICK =
": '{' [CHAR] { ;\n";

        /// <summary>
        /// The Forth name is ' \ n ' after C# unescaping. It pushes 10, which CR emits after 13.
        /// </summary>
        [WordName("'\\n'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Syntax("( -- 10 )")]
        internal static string TICK_LF_TICK =
": '\\n' 10 ;\n";

        /// <summary>
        /// Built with [ CHAR ( ] LITERAL, like ':'. ( compares each input character against it to
        /// count nested parentheses.
        /// </summary>
        [WordName("'('")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[")]
        [Depends("CHAR")]
        [Depends("[")]
        [Depends("LITERAL")]
        [Syntax("( -- )")]
        internal static string TICK_LPAREN_TICK =
": '(' [ CHAR ( ] LITERAL ;\n";

        /// <summary>
        /// Pushes the code of -. .R emits it in front of a negative number's digits.
        /// </summary>
        [WordName("'-'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Depends(".")]
        [Syntax("( -- )")]
        internal static string TICK_MINUS_TICK =
": '-' [CHAR] - ;\n";

        /// <summary>
        /// The C# text \" makes the quoted character a double quote. The interpret branch of ."
        /// compares each KEY against it to find the end of the string.
        /// </summary>
        [WordName("'\"'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- )")]
        internal static string TICK_QUOTE_TICK =
": '\"' [CHAR] \" ;\n";

        /// <summary>
        /// Pushes 125, the code of }.
        /// </summary>
        [WordName("'}'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- 125 )")]
        internal static string TICK_RBRACE_TICK =
": '}' [CHAR] } ;\n";

        /// <summary>
        /// Pushes the code of ). ( uses it to close a nesting level, and .( uses it as the
        /// terminator.
        /// </summary>
        [WordName("')'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- )")]
        internal static string TICK_RPAREN_TICK =
": ')' [CHAR] ) ;\n";

        /// <summary>
        /// Built with [ CHAR ; ] LITERAL, like ':' and '('.
        /// </summary>
        [WordName("';'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[")]
        [Depends("CHAR")]
        [Depends("[")]
        [Depends("LITERAL")]
        [Syntax("( -- )")]
        internal static string TICK_SEMICOLON_TICK =
": ';' [ CHAR ; ] LITERAL ;\n";

        /// <summary>
        /// Pushes 48. U. adds it to remainders 0..9 to get digit characters.
        /// </summary>
        [WordName("'0'")]
        [WordSet(WordSets.SHARPFORTH)]
        [Depends("[CHAR]")]
        [Syntax("( -- 48 )")]
        internal static string TICK_ZERO_TICK =
": '0' [CHAR] 0 ;\n";


        /// <summary>
        /// Reads the dictionary pointer DP. The compile-time words below read it to learn the
        /// address of the next cell they compile.
        /// </summary>
        [WordName("HERE")]
        [WordSet(WordSets.CORE)]
        [Depends("DP")]
        [Depends("@")]
        [Syntax("( -- addr )")]
        internal static string HERE =
": HERE DP @ ;\n";

        /// <summary>
        /// Runs while compiling: it compiles 0BRANCH, pushes HERE (the address of the offset cell),
        /// and compiles a 0 placeholder there. THEN or ELSE later overwrites that cell with the
        /// forward offset.
        /// </summary>
        [WordName("IF")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("0BRANCH")]
        [Depends(",")]
        [Depends("HERE")]
        [Syntax("( x -- )")]
        internal static string IF =
": IF IMMEDIATE ['] 0BRANCH , HERE 0 , ;\n";

        /// <summary>
        /// Computes 0-n1 by pushing 0 under n1. Example: 5 gives 0 5 -, which is -5.
        /// </summary>
        [WordName("NEGATE")]
        [WordSet(WordSets.CORE)]
        [Depends("SWAP")]
        [Depends("-")]
        [Syntax("( n1 -- n2 )")]
        internal static string NEGATE =
": NEGATE 0 SWAP - ;\n";

        /// <summary>
        /// Pops the placeholder address left by IF or ELSE and stores DP minus that address into
        /// it. Example: placeholder at 1004 with DP at 1020 stores 16, so 0BRANCH at run time skips
        /// to 1020.
        /// </summary>
        [WordName("THEN")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("DUP")]
        [Depends("DP")]
        [Depends("@")]
        [Depends("SWAP")]
        [Depends("-")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string THEN =
": THEN IMMEDIATE DUP DP @ SWAP - SWAP ! ;\n";


        /// <summary>
        /// Negates only when 0&lt; reports a negative value, so -7 becomes 7 and 7 stays 7.
        /// </summary>
        [WordName("ABS")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("DUP")]
        [Depends("0<")]
        [Depends("IF")]
        [Depends("NEGATE")]
        [Depends("THEN")]
        [Syntax("( n -- u )")]
        internal static string ABS =
": ABS ( n -- u) DUP 0< IF NEGATE THEN ;\n";

        /// <summary>
        /// Compiles BRANCH, then the address left by BEGIN minus HERE (the offset cell about to be
        /// written). Example: BEGIN at 1000 and offset cell at 1012 compile -12, jumping back to
        /// 1000 on every pass.
        /// </summary>
        [WordName("AGAIN")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("BRANCH")]
        [Depends(",")]
        [Depends("HERE")]
        [Depends("-")]
        [Syntax("( -- )")]
        internal static string AGAIN =
": AGAIN IMMEDIATE ['] BRANCH , HERE - , ;\n";

        /// <summary>
        /// Rounds DP itself up, so the next compiled cell or allotted region starts on a 4-byte
        /// boundary.
        /// </summary>
        [WordName("ALIGN")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("HERE")]
        [Depends("ALIGNED")]
        [Depends("DP")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string ALIGN =
"  ( ALIGN aligns the DP pointer, so the next word appended will be aligned properly.)\n"
+ ": ALIGN HERE ALIGNED DP ! ;\n";

        /// <summary>
        /// Adding 3 and then clearing the low two bits rounds up to a multiple of 4. Examples: 1001
        /// gives 1004&amp;~3=1004, and 1004 gives 1007&amp;~3=1004, so addresses already aligned
        /// stay unchanged.
        /// </summary>
        [WordName("ALIGNED")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("+")]
        [Depends("INVERT")]
        [Depends("AND")]
        [Syntax("( addr -- a-addr )")]
        internal static string ALIGNED =
"  ( ALIGNED takes an address and rounds it up (aligns it) to the next 4 byte boundary.)\n"
+ ": ALIGNED                  ( addr -- addr )\n"
+ "    3 + 3 INVERT AND       ( (addr+3) & ~3 )\n"
+ ";\n";

        /// <summary>
        /// Compiles nothing and only pushes HERE as the backward target. AGAIN, UNTIL or REPEAT
        /// consume it.
        /// </summary>
        [WordName("BEGIN")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("HERE")]
        [Syntax("( -- )")]
        internal static string BEGIN =
": BEGIN IMMEDIATE HERE ;\n";

        /// <summary>
        /// Pushes 32, the space code used by SPACE and BLANK.
        /// </summary>
        [WordName("BL")]
        [WordSet(WordSets.CORE)]
        [Syntax("( -- char )")]
        internal static string BL =
": BL 32 ;\n";

        /// <summary>
        /// At compile time, CHAR reads the next name's character code. The code then compiles LIT
        /// followed by that code as its inline operand, so the running word pushes the character.
        /// </summary>
        [WordName("[CHAR]")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("CHAR")]
        [Depends("[']")]
        [Depends("LIT")]
        [Depends(",")]
        [Syntax("<spaces>name -- ) ( -- char )")]
        internal static string BRACKET_CHAR =
": [CHAR] IMMEDIATE CHAR ['] LIT , , ;\n";

        /// <summary>
        /// Reads the next name, looks it up, converts it to its code field address and compiles
        /// that. An immediate word named after [COMPILE] is therefore compiled as a call instead of
        /// running now.
        /// </summary>
        [WordName("[COMPILE]")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("IMMEDIATE")]
        [Depends("WORD")]
        [Depends("FIND")]
        [Depends(">CFA")]
        [Depends(",")]
        [Syntax(" \"<spaces>name\" -- )")]
        internal static string BRACKET_COMPILE =
": [COMPILE] IMMEDIATE WORD FIND >CFA , ;\n";

        /// <summary>
        /// Compiles 0BRANCH with a backward offset to BEGIN's address. The loop repeats while the
        /// flag is zero and ends on any nonzero flag.
        /// </summary>
        [WordName("UNTIL")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("0BRANCH")]
        [Depends(",")]
        [Depends("HERE")]
        [Depends("-")]
        [Depends(",")]
        [Syntax("( -- )")]
        internal static string UNTIL =
": UNTIL IMMEDIATE ['] 0BRANCH , HERE -  , ;\n";

        /// <summary>
        /// The 0 stays on the data stack under every address left by OF and ENDOF. ENDCASE stops
        /// patching when it reaches this 0.
        /// </summary>
        [WordName("CASE")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("IMMEDIATE")]
        [Syntax("( -- )")]
        internal static string CASE =
": CASE IMMEDIATE\n"
+ "    0               ( push 0 to mark the bottom of the stack )\n"
+ ";\n";

        /// <summary>
        /// A cell is 4 bytes here, so 3 CELLS gives 12. LEAVE-SP, LEAVE and RESOLVE-LEAVES size
        /// their steps with it.
        /// </summary>
        [WordName("CELLS")]
        [WordSet(WordSets.CORE)]
        [Syntax("( n1 -- n2 )")]
        [Depends("(")]
        [Depends("*")]
        internal static string CELLS =
": CELLS ( n -- 4*n ) 4 * ;\n";

        /// <summary>
        /// Adds one cell (4) to an address. 2@ and 2! use it to reach the second cell.
        /// </summary>
        [WordName("CELL+")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("CELLS")]
        [Depends("+")]
        [Syntax("( a-addr1 -- a-addr2 )")]
        internal static string CELL_PLUS =
": CELL+ ( a-addr1 -- a-addr2 ) 1 CELLS + ;\n";

        /// <summary>
        /// The empty body leaves n unchanged, because one character occupies one address unit.
        /// </summary>
        [WordName("CHARS")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Syntax("( n1 -- n2 )")]
        internal static string CHARS =
": CHARS ( n1 -- n2 ) ;\n";

        /// <summary>
        /// Adds CHARS of 1, which is 1, to the address.
        /// </summary>
        [WordName("CHAR+")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("CHARS")]
        [Depends("+")]
        [Syntax("( c-addr1 -- c-addr2 )")]
        internal static string CHAR_PLUS =
": CHAR+ ( c-addr1 -- c-addr2 ) 1 CHARS + ;\n";

        /// <summary>
        /// Emits carriage return (13) and then line feed (10).
        /// </summary>
        [WordName("CR")]
        [WordSet(WordSets.CORE)]
        [Depends("'\\r'")]
        [Depends("EMIT")]
        [Syntax("( -- )")]
        internal static string CR =
": CR '\\r' EMIT '\\n' EMIT ;\n";

        /// <summary>
        /// Stores 10 into BASE.
        /// </summary>
        [WordName("DECIMAL")]
        [WordSet(WordSets.CORE)]
        [Depends("BASE")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string DECIMAL =
": DECIMAL 10 BASE ! ;\n";

        /// <summary>
        /// Compiles (DO), then pushes HERE (the first cell of the loop body) and 0. The 0 tells
        /// RESOLVE-DO there is no skip placeholder to patch, in contrast to the 1 from ?DO.
        /// </summary>
        [WordName("DO")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("(DO)")]
        [Depends(",")]
        [Depends("HERE")]
        [Depends("IMMEDIATE")]
        [Syntax("( n1|u1 n2|u2 -- ) ( R: -- loop-sys")]
        internal static string DO =
"(\n"
+ "  DO \n"
+ "  Compilation: ( C: -- do-sys )\n"
+ "   \n"
+ "   Place do-sys onto the control-flow stack. Append the run-time semantics \n"
+ "   given below to the current definition. The semantics are incomplete until \n"
+ "   resolved by a consumer of do-sys such as LOOP.\n"
+ "   \n"
+ "	Run-time: ( n1|u1 n2|u2 -- ) ( R: -- loop-sys )\n"
+ "   \n"
+ "   Set up loop control parameters with index n2|u2 and limit n1|u1. \n"
+ "   An ambiguous condition exists if n1|u1 and n2|u2 are not both the \n"
+ "   same type. Anything already on the return stack becomes unavailable \n"
+ "   until the loop-control parameters are discarded. \n"
+ ")\n"
+ ": DO    ( -- here 0 )\n"
+ "    ['] (DO) , \n"
+ "    HERE 0 \n"
+ "; IMMEDIATE\n";

        /// <summary>
        /// Compiles UNLOOP, BRANCH and a 0 offset placeholder, and pushes that placeholder's
        /// address onto the LEAVE-SP stack for the enclosing LOOP to patch. It aborts once the
        /// stack pointer is more than 31 cells past LEAVE-SP. Because the addresses are kept
        /// outside the data stack, LEAVE does not disturb the here 0|1 pair that LOOP expects.
        /// </summary>
        [WordName("LEAVE")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("UNLOOP")]
        [Depends(",")]
        [Depends("BRANCH")]
        [Depends("LEAVE-SP")]
        [Depends("@")]
        [Depends("CELLS")]
        [Depends("(")]
        [Depends(">")]
        [Depends("IF")]
        [Depends("ABORT")]
        [Depends("THEN")]
        [Depends("HERE")]
        [Depends("+!")]
        [Depends("@")]
        [Depends("!")]
        [Depends("IMMEDIATE")]
        [Syntax("( -- ) ( R: loop-sys -- )")]
        internal static string LEAVE =
"(\n"
+ "  LEAVE Discard the current loop control parameters. An ambiguous condition exists if they \n"
+ "  are unavailable. Continue execution immediately following the innermost syntactically \n"
+ "  enclosing DO ... LOOP or DO ... +LOOP. \n"
+ ")\n"
+ ": LEAVE                               \n"
+ "    ['] UNLOOP ,                      \n"
+ "    ['] BRANCH ,                      \n"
+ "    LEAVE-SP @ LEAVE-SP - 31 CELLS >  \n"
+ "    IF ABORT THEN                     \n"
+ "    1 CELLS LEAVE-SP +!               \n"
+ "    HERE LEAVE-SP @ !                 \n"
+ "    0 ,                               \n"
+ "; IMMEDIATE\n ";

        /// <summary>
        /// Expects the here and 0|1 flag left by DO or ?DO. The order matters: (LOOP) is compiled
        /// first, RESOLVE-DO then compiles the backward offset that follows it, and only after that
        /// does RESOLVE-LEAVES point pending LEAVE branches at the new HERE.
        /// </summary>
        [WordName("LOOP")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("(LOOP)")]
        [Depends("RESOLVE-DO")]
        [Depends("RESOLVE-LEAVES")]
        [Depends("IMMEDIATE")]
        [Syntax("( -- ) ( R: loop-sys1 -- | loop-sys2 )")]
        internal static string LOOP =
"(\n"
+ " LOOP \n"
+ "	Compilation: ( C: do-sys -- )\n"
+ "   \n"
+ "   Append the run-time semantics given below to the current definition. Resolve the \n"
+ "   destination of all unresolved occurrences of LEAVE between the location given by \n"
+ "   do-sys and the next location for a transfer of control, to execute the words following\n"
+ "   the LOOP.\n"
+ "   \n"
+ "   Run-time: ( -- ) ( R:  loop-sys1 --  | loop-sys2 ) \n"
+ "   \n"
+ "   An ambiguous condition exists if the loop control parameters are unavailable. \n"
+ "   Add one to the loop index. If the loop index is then equal to the loop limit, \n"
+ "   discard the loop parameters and continue execution immediately following the loop. \n"
+ "   Otherwise continue execution at the beginning of the loop. \n"
+ ")\n"
+ ": LOOP   ( here 0|1 -- ) \n"
+ "    ['] (LOOP) ,         \n"
+ "    RESOLVE-DO           \n"
+ "    RESOLVE-LEAVES       \n"
+ "; IMMEDIATE\n";

        /// <summary>
        /// Reads characters with KEY and emits each one until ')' arrives. That character is
        /// dropped, and EXIT is the only way out of BEGIN...AGAIN. Being immediate, it also prints
        /// while a definition is being compiled.
        /// </summary>
        [WordName(".(")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("BEGIN")]
        [Depends("KEY")]
        [Depends("DUP")]
        [Depends("')'")]
        [Depends("=")]
        [Depends("IF")]
        [Depends("DROP")]
        [Depends("EXIT")]
        [Depends("THEN")]
        [Depends("EMIT")]
        [Depends("AGAIN")]
        [Depends("IMMEDIATE")]
        [Syntax("( ud1 -- ud2 )")]
        internal static string DOT_PAREN =
": .( ( \"ccc<paren>\" -- )\n"
+ "  BEGIN KEY DUP ')' = IF DROP EXIT THEN EMIT AGAIN\n"
+ "; IMMEDIATE\n";

        /// <summary>
        /// Compiles BRANCH and a new placeholder. It then patches IF's placeholder with HERE minus
        /// its address, so the false path starts right after the branch. The new placeholder
        /// address stays on the stack for THEN.
        /// </summary>
        [WordName("ELSE")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("BRANCH")]
        [Depends(",")]
        [Depends("HERE")]
        [Depends("SWAP")]
        [Depends("DUP")]
        [Depends("-")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string ELSE =
": ELSE IMMEDIATE ['] BRANCH , HERE 0 , SWAP DUP HERE SWAP - SWAP ! ;\n";

        /// <summary>
        /// The interpret branch leaves its endless BEGIN...AGAIN only through EXIT when it meets
        /// '"'. The word's source includes ( comments, so ( must already be defined.
        /// </summary>
        [WordName(".\"")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("IMMEDIATE")]
        [Depends("STATE")]
        [Depends("@")]
        [Depends("IF")]
        [Depends("[COMPILE]")]
        [Depends("S\"")]
        [Depends("[']")]
        [Depends("TYPE")]
        [Depends("ELSE")]
        [Depends("BEGIN")]
        [Depends("KEY")]
        [Depends("DUP")]
        [Depends("DROP")]
        [Depends("EXIT")]
        [Depends("THEN")]
        [Depends("EMIT")]
        [Depends("AGAIN")]
        [Syntax("( \"ccc<quote>\" -- )")]
        internal static string DOT_QUOTE =
"  ( \n"
+ "    .\" is the print string operator in FORTH.  Example: .\" Something to print\"\n"
+ "    The space after the operator is the ordinary space required between words \n"
+ "    and is not a part of what is printed.\n"
+ "    \n"
+ "    In immediate mode we just keep reading characters and printing them until \n"
+ "    we get to the next double quote.\n"
+ "    \n"
+ "    In compile mode we use S\" to store the string, then add TYPE afterwards:\n"
+ "        LITSTRING <string length> <string rounded up to 4 bytes> TYPE\n"
+ "    \n"
+ "    It may be interesting to note the use of [COMPILE] to turn the call to the \n"
+ "    immediate word S\" into compilation of that word.  It compiles it into the \n"
+ "    definition of .\\n\"+ not into the definition of the word being compiled when \n"
+ "    this is running (complicated enough for you?)\n"
+ "  )\n"
+ ": .\" IMMEDIATE            ( -- )\n"
+ "    STATE @ IF             ( compiling? )\n"
+ "        [COMPILE] S\"      ( read the string, and compile LITSTRING, etc. )\n"
+ "        ['] TYPE ,         ( compile the final TYPE )\n"
+ "    ELSE\n"
+ "        ( In immediate mode, just read characters and print them until we get\n"
+ "          to the ending double quote. )\n"
+ "        BEGIN\n"
+ "            KEY\n"
+ "            DUP '\"' = IF\n"
+ "                DROP       ( drop the double quote character )\n"
+ "                EXIT       ( return from this function )\n"
+ "            THEN\n"
+ "            EMIT\n"
+ "        AGAIN\n"
+ "    THEN\n"
+ ";\n";

        /// <summary>
        /// Emits the 32 from BL.
        /// </summary>
        [WordName("SPACE")]
        [WordSet(WordSets.CORE)]
        [Depends("BL")]
        [Depends("EMIT")]
        [Syntax("( -- )")]
        internal static string SPACE =
": SPACE BL EMIT ;\n";

        /// <summary>
        /// Takes the WHILE placeholder (orig) beneath BEGIN's address (dest). It compiles BRANCH
        /// with the backward offset dest-HERE, then patches orig with HERE-orig so a false WHILE
        /// flag exits just past the loop.
        /// </summary>
        [WordName("REPEAT")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("BRANCH")]
        [Depends(",")]
        [Depends("HERE")]
        [Depends("-")]
        [Depends(",")]
        [Depends("DUP")]
        [Depends("SWAP")]
        [Depends("!")]
        [Syntax("( C: orig dest -- )")]
        internal static string REPEAT =
": REPEAT IMMEDIATE ['] BRANCH , HERE - , DUP HERE SWAP - SWAP ! ;\n";

        /// <summary>
        /// Compiles 0BRANCH and a 0 placeholder. SWAP places the placeholder address under BEGIN's
        /// address, which is the orig dest order REPEAT expects.
        /// </summary>
        [WordName("WHILE")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("0BRANCH")]
        [Depends(",")]
        [Depends("HERE")]
        [Depends("SWAP")]
        [Syntax("( -- )")]
        internal static string WHILE =
": WHILE IMMEDIATE ['] 0BRANCH , HERE SWAP 0 , ;\n";

        /// <summary>
        /// A count of zero or below fails the first DUP 0&gt; test, so it prints nothing. U.R and
        /// .R rely on this for negative padding.
        /// </summary>
        [WordName("SPACES")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("BEGIN")]
        [Depends("DUP")]
        [Depends("0>")]
        [Depends("WHILE")]
        [Depends("SPACE")]
        [Depends("1-")]
        [Depends("REPEAT")]
        [Depends("DROP")]
        [Syntax("( n -- )")]
        internal static string SPACES =
"  ( With the looping constructs, we can now write SPACES, which writes n spaces to stdout. )\n"
+ ": SPACES                   ( n -- )\n"
+ "    BEGIN\n"
+ "        DUP 0>             ( while n > 0 )\n"
+ "    WHILE\n"
+ "        SPACE              ( print a space )\n"
+ "        1-                 ( until we count down to 0 )\n"
+ "    REPEAT\n"
+ "    DROP\n"
+ ";\n";

        /// <summary>
        /// Example: -42 with width 5 records flag 1, makes u 42 and width 4 (one place for the
        /// sign). UWIDTH gives 2, so it prints 2 spaces, then -, then 42, for the five characters "
        /// -42".
        /// </summary>
        [WordName(".R")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("SWAP")]
        [Depends("DUP")]
        [Depends("0<")]
        [Depends("IF")]
        [Depends("NEGATE")]
        [Depends("ROT")]
        [Depends("1-")]
        [Depends("ELSE")]
        [Depends("SWAP")]
        [Depends("THEN")]
        [Depends("UWIDTH")]
        [Depends("SPACES")]
        [Depends("-")]
        [Depends("'-'")]
        [Depends("EMIT")]
        [Depends("U.")]
        [Syntax("( n1 n2 -- )")]
        internal static string DOT_R =
"  (\n"
+ "    .R prints a signed number, padded to a certain width.  We can't just print the \n"
+ "    sign and call U.R because we want the sign to be next to the number \n"
+ "    ('-123' instead of '-  123').\n"
+ "  )\n"
+ ": .R                       ( n width -- )\n"
+ "    SWAP                   ( width n )\n"
+ "    DUP 0< IF\n"
+ "        NEGATE             ( width u )\n"
+ "        1                  ( save a flag to remember that it was negative | width n 1 )\n"
+ "        SWAP               ( width 1 u )\n"
+ "        ROT                ( 1 u width )\n"
+ "        1-                 ( 1 u width-1 )\n"
+ "    ELSE\n"
+ "        0                  ( width u 0 )\n"
+ "        SWAP               ( width 0 u )\n"
+ "        ROT                ( 0 u width )\n"
+ "    THEN\n"
+ "    SWAP                   ( flag width u )\n"
+ "    DUP                    ( flag width u u )\n"
+ "    UWIDTH                 ( flag width u uwidth )\n"
+ "    ROT                    ( flag u uwidth width )\n"
+ "    SWAP -                 ( flag u width-uwidth )\n"
+ "    \n"
+ "    SPACES                 ( flag u )\n"
+ "    SWAP                   ( u flag )\n"
+ "    \n"
+ "    IF                     ( was it negative? print the - character )\n"
+ "        '-' EMIT\n"
+ "    THEN\n"
+ "    \n"
+ "    U.\n"
+ ";\n";

        /// <summary>
        /// Compiles DROP for the selector when no OF matched. It then runs THEN's compile-time
        /// action once for each ENDOF address still on the stack. ?DUP leaves nothing on the 0
        /// marker from CASE, which ends the loop, so this needs every recorded address to be
        /// nonzero.
        /// </summary>
        [WordName("ENDCASE")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("BEGIN")]
        [Depends("?DUP")]
        [Depends("WHILE")]
        [Depends("[COMPILE]")]
        [Depends("THEN")]
        [Depends("REPEAT")]
        [Syntax("( x -- )")]
        internal static string END_CASE =
": ENDCASE IMMEDIATE\n"
+ "    ['] DROP ,        ( compile DROP )\n"
+ "    \n"
+ "    ( keep compiling THEN until we get to our zero marker )\n"
+ "    BEGIN\n"
+ "        ?DUP\n"
+ "    WHILE\n"
+ "        [COMPILE] THEN\n"
+ "    REPEAT\n"
+ ";\n";

        /// <summary>
        /// At run time the compiled OVER = compares a copy of the selector with the test value. On
        /// a match the DROP discards the selector before the branch body runs. On a mismatch IF's
        /// placeholder skips the branch, and the selector remains for the next OF or for ENDCASE's
        /// DROP.
        /// </summary>
        [WordName("OF")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("IMMEDIATE")]
        [Depends("(")]
        [Depends("[']")]
        [Depends("OVER")]
        [Depends(",")]
        [Depends("=")]
        [Depends("[COMPILE]")]
        [Depends("IF")]
        [Depends("DROP")]
        [Syntax("( x1 x2 -- |x1 )")]
        internal static string OF =
": OF IMMEDIATE\n"
+ "    ['] OVER ,        ( compile OVER )\n"
+ "    ['] = ,           ( compile = )\n"
+ "    [COMPILE] IF      ( compile IF )\n"
+ "    ['] DROP ,        ( compile DROP )\n"
+ ";\n";

        /// <summary>
        /// ELSE resolves this OF's IF and leaves a placeholder that ENDCASE later patches to jump
        /// past the whole CASE, skipping ENDCASE's DROP, since the matching OF already dropped the
        /// selector.
        /// </summary>
        [WordName("ENDOF")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("IMMEDIATE")]
        [Depends("[COMPILE]")]
        [Depends("ELSE")]
        [Syntax("( -- )")]
        internal static string END_OF =
": ENDOF IMMEDIATE\n"
+ "    [COMPILE] ELSE  ( ENDOF is the same as ELSE )\n"
+ ";\n";

        /// <summary>
        /// Fills u bytes with 0 through FILL.
        /// </summary>
        [WordName("ERASE")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("FILL")]
        [Syntax("( addr u -- )")]
        internal static string ERASE =
": ERASE ( addr u -- ) 0 FILL ;\n";

        /// <summary>
        /// Stores 16 into BASE.
        /// </summary>
        [WordName("HEX")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("BASE")]
        [Depends("!")]
        [Syntax("( -- )")]
        internal static string HEX =
": HEX 16 BASE ! ;\n";

        /// <summary>
        /// Compiles LIT followed by the value taken from the data stack at compile time. The
        /// running word pushes that value back.
        /// </summary>
        [WordName("LITERAL")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("[']")]
        [Depends("LIT")]
        [Depends(",")]
        [Syntax("( -- x )")]
        internal static string LITERAL =
": LITERAL IMMEDIATE ['] LIT , , ;\n";

        /// <summary>
        /// ?DO runs the body u times, doubling with 2* each time. Example: 1 3 LSHIFT gives 8. With
        /// u=0, ?DO skips the loop and x1 is unchanged.
        /// </summary>
        [WordName("LSHIFT")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("?DO")]
        [Depends("U2/")]
        [Depends("LOOP")]
        [Syntax("( x1 u -- x2 )")]
        internal static string L_SHIFT =
": LSHIFT ( x1 u -- x2 ) 0 ?DO 2*  LOOP ;\n";

        /// <summary>
        /// Example: 3 7 gives 3 7 3 7 &gt;, which is false, so SWAP DROP leaves 7. When the first
        /// value is greater, DROP removes the second instead.
        /// </summary>
        [WordName("MAX")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("2DUP")]
        [Depends(">")]
        [Depends("IF")]
        [Depends("DROP")]
        [Depends("ELSE")]
        [Depends("SWAP")]
        [Depends("THEN")]
        internal static string MAX =
"  ( MAX returns the greater of two signed integers )\n"
+ ": MAX\n"
+ "    2DUP > IF DROP ELSE SWAP DROP THEN \n"
+ ";\n";

        /// <summary>
        /// The same shape as MAX with &lt;. Example: 3 7 gives true for 3&lt;7, so DROP leaves 3.
        /// </summary>
        [WordName("MIN")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("2DUP")]
        [Depends("<")]
        [Depends("IF")]
        [Depends("DROP")]
        [Depends("ELSE")]
        [Depends("SWAP")]
        [Depends("THEN")]
        [Syntax("( -- )")]
        internal static string MIN =
"  ( MIN returns the lesser of two signed integers )\n"
+ ": MIN  ( a b -- n)\n"
+ "    2DUP < IF DROP ELSE SWAP DROP THEN \n"
+ ";\n";

        /// <summary>
        /// /MOD leaves the remainder under the quotient, so DROP keeps the remainder. Example: 7 2
        /// gives 1.
        /// </summary>
        [WordName("MOD")]
        [WordSet(WordSets.CORE)]
        [Depends("/MOD")]
        [Depends("DROP")]
        [Syntax("(n1 n2 -- n3)")]
        internal static string MOD =
": MOD /MOD DROP ;\n";

        /// <summary>
        /// SWAP brings x1 to the top, where DROP removes it.
        /// </summary>
        [WordName("NIP")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("SWAP")]
        [Depends("DROP")]
        [Syntax("( x1 x2 -- x2 )")]
        internal static string NIP =
": NIP ( x1 x2 -- x2 ) SWAP DROP ;\n";

        /// <summary>
        /// Reads characters with KEY from a nesting depth of 1. Each ( adds one, each ) subtracts
        /// one, and it stops at 0, so "( a (b) c )" is skipped as a whole. It is immediate so
        /// comments work inside definitions. Its text and the words it uses contain no ( comments
        /// because ( does not exist yet.
        /// </summary>
        [WordName("(")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("BEGIN")]
        [Depends("KEY")]
        [Depends("DUP")]
        [Depends("'('")]
        [Depends("=")]
        [Depends("IF")]
        [Depends("DROP")]
        [Depends("1+")]
        [Depends("ELSE")]
        [Depends("')'")]
        [Depends("1-")]
        [Depends("THEN")]
        [Depends("0=")]
        [Depends("UNTIL")]
        [Syntax("( cc<paren<: -- )")]
        internal static string PAREN =
": ( IMMEDIATE 1 BEGIN KEY DUP '(' = IF DROP 1+ ELSE ')' = IF 1- THEN THEN DUP 0= UNTIL DROP ;\n";

        /// <summary>
        /// Follows the same order as LOOP but compiles (+LOOP), which consumes a step value at run
        /// time instead of adding one.
        /// </summary>
        [WordName("+LOOP")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("(+LOOP)")]
        [Depends("RESOLVE-DO")]
        [Depends("RESOLVE-LEAVES")]
        [Syntax("( here 0|1 -- )")]
        [Depends("IMMEDIATE")]
        internal static string PLUS_LOOP =
": +LOOP   ( here 0|1 -- )\n"
+ "    ['] (+LOOP) ,        \n"
+ "    RESOLVE-DO           \n"
+ "    RESOLVE-LEAVES       \n"
+ "; IMMEDIATE\n";

        /// <summary>
        /// Runs after 2DUP &lt;&gt; in code compiled by ?DO. When the flag is zero (start equals
        /// limit), it drops the flag and both loop values and pushes 0 again, so the next 0BRANCH
        /// skips the loop with a clean stack. A nonzero flag passes through unchanged.
        /// </summary>
        [WordName("?DOCLEAN")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("DUP")]
        [Depends("IF")]
        [Depends(".S")]
        [Depends("DROP")]
        [Depends("LIT")]
        [Depends("THEN")]
        internal static string QUESTION_DO_CLEAN =
" : ?DOCLEAN          \n"
+ "   DUP 0= IF         \n"
+ "   DROP DROP DROP    \n"
+ "   0                 ( restore the false condition ) \n"
+ "   THEN              \n"
+ " ;                   \n";

        /// <summary>
        /// Compiles 2DUP &lt;&gt; ?DOCLEAN 0BRANCH [0] (DO). It pushes HERE and 1, where 1 tells
        /// RESOLVE-DO to patch the [0] cell, two cells below HERE. HIDE follows the definition, so
        /// ?DO's text can still name ?DOCLEAN while it compiles.
        /// </summary>
        [WordName("?DO")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("[']")]
        [Depends("2DUP")]
        [Depends(",")]
        [Depends("<>")]
        [Depends("0BRANCH")]
        [Depends("HERE")]
        [Depends("IMMEDIATE")]
        [Depends("?DOCLEAN")]
        [Syntax("( n1|u1 n2|u2 -- ) ( R: -- loop-sys )")]
        internal static string QUESTION_DO =
"(\n"
+ "  ?DO \n"
+ "	Compilation: ( C: -- do-sys )\n"
+ "   \n"
+ "   Put do-sys onto the control-flow stack. Append the run-time semantics given below \n"
+ "   to the current definition. The semantics are incomplete until resolved by a consumer \n"
+ "   of do-sys such as LOOP.\n"
+ "   \n"
+ "	Run-time: ( n1|u1 n2|u2 -- ) ( R: --  | loop-sys ) \n"
+ "   \n"
+ "   If n1|u1 is equal to n2|u2, continue execution at the location given by the consumer \n"
+ "   of do-sys. Otherwise set up loop control parameters with index n2|u2 and limit n1|u1 \n"
+ "   and continue executing immediately following ?DO. Anything already on the return stack \n"
+ "   becomes unavailable until the loop control parameters are discarded. An ambiguous \n"
+ "   condition exists if n1|u1 and n2|u2 are not both of the same type. \n"
+ ")\n"
+ ": ?DO   ( -- here 1 )\n"
+ "    ['] 2DUP ,    \n"
+ "    ['] <> ,      \n"
+ "    ['] ?DOCLEAN ,\n"
+ "    ['] 0BRANCH , \n"
+ "    0 ,           \n"
+ "    ['] (DO) ,    \n"
+ "    HERE 1        \n"
+ "; IMMEDIATE       \n"
+ "\n"
+ "HIDE ?DOCLEAN    \n";
        /// <summary>
        /// LATEST @ gives the entry currently being compiled, so this compiles a call to the
        /// definition itself. UWIDTH and U. use it.
        /// </summary>
        [WordName("RECURSE")]
        [WordSet(WordSets.CORE)]
        [Depends("IMMEDIATE")]
        [Depends("LATEST")]
        [Depends("@")]
        [Depends(">CFA")]
        [Depends(",")]
        [Syntax("( -- )")]
        internal static string RECURSE =
": RECURSE IMMEDIATE LATEST @ >CFA , ;\n";

        /// <summary>
        /// Applies U2/ u times, so 16 2 RSHIFT gives 4. A count of 0 leaves x1 unchanged because
        /// ?DO skips the loop.
        /// </summary>
        [WordName("RSHIFT")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("?DO")]
        [Depends("U2/")]
        [Depends("LOOP")]
        [Syntax("( x1 u -- x2 )")]
        internal static string R_SHIFT =
": RSHIFT ( x1 u -- x2 ) 0 ?DO U2/ LOOP ;\n";

        /// <summary>
        /// Keeps the quotient from /MOD by dropping the remainder under it. Example: 7 2 gives 3.
        /// </summary>
        [WordName("/")]
        [WordSet(WordSets.CORE)]
        [Depends("/MOD")]
        [Depends("SWAP")]
        [Depends("DROP")]
        [Syntax("(n1 n2 -- n3)")]
        internal static string SLASH = ": / /MOD SWAP DROP ;\n";

        /// <summary>
        /// Reads a name, finds it and leaves its code field address instead of compiling it, unlike
        /// [COMPILE].
        /// </summary>
        [WordName("'")]
        [WordSet(WordSets.CORE)]
        [Depends("WORD")]
        [Depends("FIND")]
        [Depends(">CFA")]
        [Syntax("( \"<spaces>name\" -- xt )")]
        internal static string TICK =
": ' WORD FIND >CFA ;\n";

        /// <summary>
        /// The end address c-addr1+u1 is parked on the return stack beneath the loop parameters.
        /// The loop runs u1 times. For each valid digit d, the pair becomes ud*base+d: the high
        /// cell times base is shifted up as a double, the low cell is widened with UM*, and D+ adds
        /// them. The address is held on the return stack during this and returned with R&gt;. An
        /// invalid digit drops it and LEAVEs. Afterward, end minus address gives u2. Example: 0 0
        /// with "12", base 10, gives 12 0, the end address and 0.
        /// </summary>
        [WordName(">NUMBER")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("2DUP")]
        [Depends("-")]
        [Depends(">R")]
        [Depends("?DO")]
        [Depends("DUP")]
        [Depends("C@")]
        [Depends("BASE")]
        [Depends("@")]
        [Depends("DIGIT")]
        [Depends("0=")]
        [Depends("IF")]
        [Depends("DROP")]
        [Depends("LEAVE")]
        [Depends("THEN")]
        [Depends("SWAP")]
        [Depends("@")]
        [Depends("UM*")]
        [Depends("ROT")]
        [Depends("D+")]
        [Depends("R>")]
        [Depends("1+")]
        [Depends("LOOP")]
        [Depends("OVER")]
        internal static string TO_NUMBER = 
": >NUMBER ( ud1 c-addr1 u1 -- ud2 c-addr2 u2 )\n"
+ "  2DUP + >R 0\n"
+ "  ?DO DUP C@ BASE @ DIGIT 0= IF DROP LEAVE THEN\n"
+ "  SWAP >R SWAP BASE @ UM* DROP ROT BASE @ UM* D+ R> 1+\n"
+ "  LOOP R> OVER -\n"
+ ";\n";

        /// <summary>
        /// SWAP then OVER copies the top item beneath the second. Example: 1 2 gives 2 1 2.
        /// </summary>
        [WordName("TUCK")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("SWAP")]
        [Depends("OVER")]
        [Syntax("( x1 x1 -- x2 x1 x2 )")]
        internal static string TUCK =
": TUCK ( x y -- y x y ) SWAP OVER ;\n";

        /// <summary>
        /// The cell at a-addr ends on top, and the cell one CELL+ higher ends below it. This
        /// matches 2!, which stores x2 at a-addr.
        /// </summary>
        [WordName("2@")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("DUP")]
        [Depends("CELL+")]
        [Depends("@")]
        [Depends("SWAP")]
        [Syntax("( a-addr -- x1 x2 )")]
        internal static string TWO_FETCH =
": 2@ ( a-addr -- x1 x2 ) DUP CELL+ @ SWAP @ ;\n";

        /// <summary>
        /// With 0 PICK being the top, 3 PICK copies x1. After that push x2 sits at depth 3, so a
        /// second 3 PICK copies it.
        /// </summary>
        [WordName("2OVER")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("PICK")]
        [Syntax("( x1 x2 x3 x4 -- x1 x2 x3 x4 x1 x2 )")]
        internal static string TWO_OVER =
": 2OVER ( x1 x2 x3 x4 -- x1 x2 x3 x4 x1 x2 ) 3 PICK 3 PICK ;\n";

        /// <summary>
        /// Being immediate, it runs while compiling and compiles R&gt; R&gt; SWAP (from 2R&gt;),
        /// then 2DUP, then SWAP &gt;R &gt;R (from 2&gt;R) inline into the current definition. This
        /// copies both return-stack cells without a call of its own.
        /// </summary>
        [WordName("2R@")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("2R>")]
        [Depends("2DUP")]
        [Depends("2>R")]
        [Depends("[COMPILE]")]
        [Depends("[']")]
        [Depends(",")]
        [Depends("IMMEDIATE")]
        [Syntax("( -- x1 x2 ) ( R: x1 x2 -- x1 x2 )")]
        internal static string TWO_R_FETCH =
": 2R@ ( -- x1 x2 ) ( R: x1 x2 -- x1 x2 ) [COMPILE] 2R> ['] 2DUP , [COMPILE] 2>R ; IMMEDIATE\n";

        /// <summary>
        /// Compiles R&gt; R&gt; SWAP inline, because a called word's own return address would be on
        /// top of the return stack. x2 comes off first, and SWAP restores the x1 x2 order.
        /// </summary>
        [WordName("2R>")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("R>")]
        [Depends("SWAP")]
        [Depends("[']")]
        [Depends(",")]
        [Depends("IMMEDIATE")]
        [Syntax("( -- x1 x2 ) ( R: x1 x2 -- )")]
        internal static string TWO_R_FROM =
": 2R> ( -- x1 x2 ) ( R: x1 x2 -- ) ['] R> , ['] R> , ['] SWAP , ; IMMEDIATE\n";

        /// <summary>
        /// Stores x2 at a-addr and x1 at the next cell, the layout that 2@ reads back.
        /// </summary>
        [WordName("2!")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("SWAP")]
        [Depends("OVER")]
        [Depends("!")]
        [Depends("CELL+")]
        [Syntax("( x1 x2 a-addr -- )")]
        internal static string TWO_STORE =
": 2! ( x1 x2 a-addr -- ) SWAP OVER ! CELL+ ! ;\n";

        /// <summary>
        /// Compiles SWAP &gt;R &gt;R inline for the same reason as 2R&gt;. x1 goes on first, so x2
        /// ends on top of the return stack and 2R&gt; pops it first.
        /// </summary>
        [WordName("2>R")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("R>")]
        [Depends("SWAP")]
        [Depends("[']")]
        [Depends(",")]
        [Depends("IMMEDIATE")]
        [Syntax("( x1 x2 -- ) ( R: -- x1 x2 )")]
        internal static string TWO_TO_R =
": 2>R ( x1 x2 -- ) ( R: -- x1 x2 ) ['] SWAP , ['] >R , ['] >R , ; IMMEDIATE\n";

        /// <summary>
        /// Recursion prints the quotient's digits before the remainder, so the most significant
        /// digit is printed first. Example, base 16, 255: U/MOD gives 15 and 15. The recursion on
        /// 15 gives quotient 0 and prints F, then the outer call prints F, giving FF.
        /// </summary>
        [WordName("U.")]
        [WordSet(WordSets.CORE)]
        [Depends("(")]
        [Depends("BASE")]
        [Depends("@")]
        [Depends("U/MOD")]
        [Depends("?DUP")]
        [Depends("IF")]
        [Depends("RECURSE")]
        [Depends("THEN")]
        [Depends("DUP")]
        [Depends("<")]
        [Depends("'0'")]
        [Depends("ELSE")]
        [Depends("'A'")]
        [Depends("EMIT")]
        [Syntax("( u -- )")]
        internal static string U_DOT =
"  ( This is the underlying recursive definition of U. )\n"
+ ": U.                     ( u -- )\n"
+ "    BASE @ U/MOD           ( width rem quot )\n"
+ "    ?DUP IF                ( if quotient <> 0 then )\n"
+ "        RECURSE            ( print the quotient )\n"
+ "    THEN\n"
+ "    \n"
+ "    ( print the remainder )\n"
+ "    DUP 10 < IF\n"
+ "        '0'                ( decimal digits 0..9 )\n"
+ "    ELSE\n"
+ "        10 -               ( hex and beyond digits A..Z )\n"
+ "        'A'\n"
+ "    THEN\n"
+ "    +\n"
+ "    EMIT\n"
+ ";\n";

        /// <summary>
        /// Example: 42 with width 5 gives 5-2=3, so it prints 3 spaces and then 42.
        /// </summary>
        [WordName("U.R")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("SWAP")]
        [Depends("DUP")]
        [Depends("UWIDTH")]
        [Depends("ROT")]
        [Depends("-")]
        [Depends("SPACES")]
        [Depends("U.")]
        [Syntax("( u n -- )")]
        internal static string U_DOT_R =
": U.R                      ( u width -- )\n"
+ "    SWAP                   ( width u )\n"
+ "    DUP                    ( width u u )\n"
+ "    UWIDTH                 ( width u uwidth )\n"
+ "    ROT                    ( u uwidth width )\n"
+ "    SWAP -                 ( u width-uwidth )\n"
+ "                           ( At this point if the requested width is narrower, we'll have a negative number on \n"
+ "                             the stack. Otherwise the number on the stack is the number of spaces to print. \n"
+ "                             But SPACES won't print a negative number of spaces anyway, so it's now safe \n"
+ "                             to call SPACES ...\n"
+ "                           )\n"
+ "    SPACES\n"
+ "                           ( ... and then call the underlying implementation of U. )\n"
+ "    U.\n"
+ ";\n";

        /// <summary>
        /// Uses signed comparisons. Examples: 5 1 10 WITHIN is true, 10 1 10 is false because
        /// 10&lt;10 fails, and 0 1 10 takes the 2DROP branch and gives FALSE.
        /// </summary>
        [WordName("WITHIN")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("(")]
        [Depends("-ROT")]
        [Depends("OVER")]
        [Depends("<=")]
        [Depends("IF")]
        [Depends(">")]
        [Depends("ELSE")]
        [Depends("2DROP")]
        [Depends("FALSE")]
        [Depends("THEN")]
        [Syntax("( n1|u1 n2|u2 n3|u3 -- flag )")]
        internal static string WITHIN =
"  ( c a b WITHIN returns true if a <= c and c < b )\n"
+ ": WITHIN\n"
+ "    -ROT                   ( b c a )\n"
+ "    OVER                   ( b c a c )\n"
+ "    <= IF\n"
+ "        >                  ( b c -- TRUE/FALSE )\n"
+ "    ELSE\n"
+ "        2DROP              ( b c --  FALSE)\n"
+ "        FALSE\n"
+ "    THEN\n"
+ ";\n";

        
        /// <summary>
        /// Builds the text at class initialization from Forth.PAD_SIZE and reserves that many
        /// characters. PAD pushes the buffer's address.
        /// </summary>
        [WordName("PAD")]
        [WordSet(WordSets.CORE_EXT)]
        [Depends("CREATE")]
        [Depends("CHARS")]
        [Depends("ALLOT")]
        [Syntax("( -- c-addr )")]
        internal static string PAD =
"CREATE PAD " + Forth.PAD_SIZE + " CHARS ALLOT\n";
    }
}
