/*
 * Implements the built-in words of the Forth engine as lazily built DictionaryEntry objects. Each
 * entry is either a C# delegate run on Invoke, or an Int32 cell list of threaded code made from
 * Forth.Locate results when the Lazy is first read. All words share the engine state held in
 * Forth: the parameter, return and float stacks, the input character queue, STRING_BUFFER,
 * Dictionary, LATEST, DP, STATE and BASE. Addresses are ints that A2M sorts into a memory kind:
 * definition cells at four bytes per cell, STRING_BUFFER characters, or MEM_RSP and MEM_PRM, for
 * which every word only prints a message. QUIT runs INTERPRET in a loop, and INTERPRET reads one
 * token with WORD and either runs it or, in compile mode, appends it to the newest entry through
 * COMMA.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace SharpForth
{
    /// <summary>
    /// This is the meat and potatoes of it all. This library of methods are the words that are called when any word/command is inputted to the Forth engine prompt.
    /// This a primordial form of a Forth engine really. Beginning Forth with only these words being known can be used to accomplish more advanced compiling of Forth code.
    /// </summary>
    public static partial class Words
    {
        #region values

        /// <summary>
        /// Reads a name, then builds a word that pushes the two popped cells back in their original
        /// order. Example: 1 2 2CONSTANT X pops hi = 2 and then lo = 1 and compiles DOCOL LIT 1 LIT
        /// 2 EXIT, so X leaves 1 under 2. CREATE runs first, so the name is taken from the input
        /// before the pair is popped, and the pair must already be on the stack when the name is
        /// read.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> TWO_CONSTANT
             = new Lazy<DictionaryEntry>(() =>
             new DictionaryEntry(
             "2CONSTANT", 0x00,
             delegate (DictionaryEntry e)
             {
                 CREATE.Value.Invoke();
                 var hi = Forth.POP_P_STACK();
                 var lo = Forth.POP_P_STACK();
                 // Dictionary.Last() is the entry CREATE has just appended, so every Add in this
                 // delegate extends the new word.
                 Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                 Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                 Forth.Dictionary.Last().Definition.Add(lo);
                 Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                 Forth.Dictionary.Last().Definition.Add(hi);
                 Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
                 Forth.NEXT();
             }));

        /// <summary>
        /// Forth source for 2LITERAL. IMMEDIATE inside the body runs at once and marks 2LITERAL
        /// itself immediate. When 2LITERAL later runs while another word is compiled, SWAP brings
        /// the low cell to the top, and each ['] LIT , , group appends a LIT token and then one
        /// cell. The target word therefore gets LIT lo LIT hi and pushes the pair in its original
        /// order.
        /// </summary>
        private static readonly string TWO_LITERAL = ": 2LITERAL IMMEDIATE SWAP ['] LIT , , ['] LIT , , ;\n";

        /// <summary>
        /// Builds a VARIABLE and appends one more zero cell, giving two data cells. VARIABLE's LIT
        /// pushes the address of cell 5 (byte offset 20), and the added cell sits at that address
        /// plus 4.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> TWO_VARIABLE
             = new Lazy<DictionaryEntry>(() =>
             new DictionaryEntry(
             "2VARIABLE", 0x00,
             delegate (DictionaryEntry e)
             {
                 VARIABLE.Value.Invoke();
                 Forth.Dictionary.Last().Definition.Add(0);
                 Forth.NEXT();
             }));

        #endregion values

        #region D suffix, or double cell

        /// <summary>
        /// Adds two double-cell numbers as unsigned 64-bit values. Two's complement addition gives
        /// the same bits for signed operands, so the result also serves for signed doubles, and
        /// overflow wraps in the default unchecked context.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_PLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D+", 0x00,
           delegate (DictionaryEntry e)
           {
               var unsignedinteger64BitValue2 = Forth.POP_P_STACK_2UD();
               var unsignedinteger64BitValue1 = Forth.POP_P_STACK_2UD();
               Forth.PUSH_UD2P_STACK(unsignedinteger64BitValue1 + unsignedinteger64BitValue2);
           }));

        /// <summary>
        /// The first pop is the top operand and the second the deeper one, so the result is deeper
        /// minus top: a double 10 and then a double 3 give 7.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_MINUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D-", 0x00,
           delegate (DictionaryEntry e)
           {
               var unsignedinteger64BitValue2 = Forth.POP_P_STACK_2UD();
               var unsignedinteger64BitValue1 = Forth.POP_P_STACK_2UD();
               Forth.PUSH_UD2P_STACK(unsignedinteger64BitValue1 - unsignedinteger64BitValue2);
           }));

        /// <summary>
        /// Prints the signed double in decimal through string formatting; BASE is not consulted,
        /// unlike the single-cell dot word.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_DOT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D.", 0x00,
           delegate (DictionaryEntry e)
           {
               var signedinteger64BitValue = Forth.POP_P_STACK_2D();
               Forth.DoOutput("{0}", signedinteger64BitValue);
           }));

        /// <summary>
        /// Pops the field width first (top of stack) and then the double, and right-aligns the
        /// decimal text with PadLeft. A width no larger than the text leaves it unpadded; -42 with
        /// width 6 prints three spaces and then -42. PadLeft throws ArgumentOutOfRangeException for
        /// a negative width.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_DOT_R = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D.R", 0x00,
           delegate (DictionaryEntry e)
           {
               var integerValue = Forth.POP_P_STACK();
               var signedinteger64BitValue = Forth.POP_P_STACK_2D();
               Forth.DoOutput("{0}", signedinteger64BitValue.ToString().PadLeft(integerValue));
           }));

        /// <summary>
        /// Tests the sign of the whole 64-bit value and pushes -1 for true and 0 for false, the
        /// flag convention of every comparison in this file.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_ZERO_LESS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D0<", 0x00,
           delegate (DictionaryEntry e)
           {
               var value2 = Forth.POP_P_STACK_2D();
               Forth.PUSH_P_STACK(value2 < 0 ? -1 : 0);
           }));

        private static readonly Lazy<DictionaryEntry> D_ZERO_EQUALS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D0=", 0x00,
           delegate (DictionaryEntry e)
           {
               var value = Forth.POP_P_STACK_2D();
               Forth.PUSH_P_STACK(value == 0 ? -1 : 0);
           }));

        /// <summary>
        /// Shifts the 64-bit pattern left by one bit as unsigned, so the top bit is lost:
        /// 0x4000000000000000 becomes 0x8000000000000000, and that bit is shifted out on the next
        /// D2*.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_TWO_STAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D2*", 0x00,
           delegate (DictionaryEntry e)
           {
               var value2 = Forth.POP_P_STACK_2UD();
               Forth.PUSH_UD2P_STACK(value2 << 1);
           }));

        /// <summary>
        /// Uses a signed arithmetic shift, so the sign is kept and odd negatives round toward minus
        /// infinity: -3 gives -2, while 3 gives 1.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_TWO_SLASH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D2/", 0x00,
           delegate (DictionaryEntry e)
           {
               var value2 = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK(value2 >> 1);
           }));

        /// <summary>
        /// Signed 64-bit comparison of the deeper double against the top one; D= below compares the
        /// same pair for equality.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_LESS_THAN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D<", 0x00,
           delegate (DictionaryEntry e)
           {
               var value2 = Forth.POP_P_STACK_2D();
               var value1 = Forth.POP_P_STACK_2D();
               Forth.PUSH_P_STACK(value1 < value2 ? -1 : 0);
           }));

        private static readonly Lazy<DictionaryEntry> D_EQUALS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D=", 0x00,
           delegate (DictionaryEntry e)
           {
               var value2 = Forth.POP_P_STACK_2D();
               var value1 = Forth.POP_P_STACK_2D();
               Forth.PUSH_P_STACK(value1 == value2 ? -1 : 0);
           }));

        /// <summary>
        /// Keeps only the low 32 bits in the default unchecked context, so the double 0x100000005
        /// becomes 5, and the sign of the result follows bit 31.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_TO_S = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D>S", 0x00,
           delegate (DictionaryEntry e)
           {
               var signedinteger64BitValue = Forth.POP_P_STACK_2D();
               Forth.PUSH_P_STACK((int)signedinteger64BitValue);
           }));

        /// <summary>
        /// Math.Abs throws OverflowException for long.MinValue, which has no positive counterpart;
        /// QUIT's general catch reports such an exception.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_ABS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DABS", 0x00,
           delegate (DictionaryEntry e)
           {
               var value1 = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK(Math.Abs(value1));
           }));

        /// <summary>
        /// Ties push the top value; since both values are equal in that case, the result does not
        /// depend on which one is chosen. DMIN below works the same way with the opposite test.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_MAX = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DMAX", 0x00,
           delegate (DictionaryEntry e)
           {
               var signedinteger64BitValue2 = Forth.POP_P_STACK_2D();
               var signedinteger64BitValue1 = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK(signedinteger64BitValue1 > signedinteger64BitValue2 ? signedinteger64BitValue1 : signedinteger64BitValue2);
           }));

        private static readonly Lazy<DictionaryEntry> D_MIN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DMIN", 0x00,
           delegate (DictionaryEntry e)
           {
               var signedinteger64BitValue2 = Forth.POP_P_STACK_2D();
               var signedinteger64BitValue1 = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK(signedinteger64BitValue1 < signedinteger64BitValue2 ? signedinteger64BitValue1 : signedinteger64BitValue2);
           }));

        /// <summary>
        /// Negation wraps in unchecked arithmetic, so long.MinValue stays long.MinValue.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> D_NEGATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DNEGATE", 0x00,
           delegate (DictionaryEntry e)
           {
               var signedinteger64BitValue = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK(-signedinteger64BitValue);
           }));

        #endregion D suffix, or double cell

        #region M new words

        /// <summary>
        /// Pops the divisor n3 (top), then the multiplier n2, then the double d, and computes
        /// d*n2/n3 with BigInteger so the intermediate product cannot overflow 64 bits. Division
        /// truncates toward zero; for example, d = 3000000000000, n2 = 10 and n3 = 3 give
        /// 10000000000000. The cast back to long throws OverflowException when the quotient needs
        /// more than 64 bits, and n3 = 0 throws DivideByZeroException.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> M_STAR_SLASH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("M*/", 0x00,
           delegate (DictionaryEntry e)
           {
               var n3 = Forth.POP_P_STACK();
               var n2 = Forth.POP_P_STACK();
               var d = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK((long)(new System.Numerics.BigInteger(d) * n2 / n3));
           }));

        /// <summary>
        /// The single cell is sign-extended to long before the addition, so adding -1 to the double
        /// 5 gives the double 4.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> M_PLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("M+", 0x00,
           delegate (DictionaryEntry e)
           {
               var n = Forth.POP_P_STACK();
               var d = Forth.POP_P_STACK_2D();
               Forth.PUSH_D2P_STACK(d + n);
           }));

        /// <summary>
        /// Reads the local clock once, so all six fields belong to the same moment. Seconds are
        /// pushed first, so the year ends up on top of the stack.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> TIME_AND_DATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TIME&DATE", 0x00,
           delegate (DictionaryEntry e)
           {
               var now = DateTime.Now;
               Forth.PUSH_P_STACK(now.Second);
               Forth.PUSH_P_STACK(now.Minute);
               Forth.PUSH_P_STACK(now.Hour);
               Forth.PUSH_P_STACK(now.Day);
               Forth.PUSH_P_STACK(now.Month);
               Forth.PUSH_P_STACK(now.Year);
           }));

        /// <summary>
        /// Blocks the calling thread for the popped number of milliseconds. Thread.Sleep treats -1
        /// as an infinite wait and throws ArgumentOutOfRangeException for other negative values.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> MS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("MS", 0x00,
           delegate (DictionaryEntry e)
           {
               Thread.Sleep(Forth.POP_P_STACK());
           }));

        /// <summary>
        /// Writes CLsMarker to the output without a trailing newline, and also prints it to the
        /// debug listener.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PAGE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("PAGE", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.DoOutput(Forth.CLsMarker, false);
               System.Diagnostics.Debug.Print(Forth.CLsMarker);
               Forth.NEXT();
           }));

        /// <summary>
        /// Pushes -1 unconditionally, so output is always reported as ready.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> EMIT_QUESTION = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EMIT?", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK(-1);
               Forth.NEXT();
           }));

        /// <summary>
        /// Looks only at the queued characters in Forth.input; DoInputAvailable is not consulted,
        /// so input the host has not yet placed in the queue counts as absent.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> KEY_QUESTION = new Lazy<DictionaryEntry>(() => new DictionaryEntry("KEY?", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK(Forth.input.Count > 0 ? -1 : 0);
               Forth.NEXT();
           }));

        /// <summary>
        /// The top value is popped into x and the one below it into y. DoOnGotoXY then receives y
        /// first and x second, which is the deeper value as its first argument.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> AT_X_Y = new Lazy<DictionaryEntry>(() => new DictionaryEntry("AT-XY", 0x00,
           delegate (DictionaryEntry e)
           {
               int x = System.Convert.ToInt32(Forth.POP_P_STACK());
               int y = System.Convert.ToInt32(Forth.POP_P_STACK());
               Forth.DoOnGotoXY(y, x);
               Forth.NEXT();
           }));

        /// <summary>
        /// Copies u bytes from a1 to a2 one byte at a time in ascending order. When a2 lies just
        /// above a1 inside the same range, the first bytes repeat: copying 3 bytes from 100 to 101
        /// writes the byte at 100 into 101, 102 and 103. Both addresses are resolved for every
        /// byte, so source and destination may lie in different memory kinds.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> C_MOVE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CMOVE", 0x00,
           delegate (DictionaryEntry e)
           {
               int u = Forth.POP_P_STACK();
               int a2 = Forth.POP_P_STACK();
               int a1 = Forth.POP_P_STACK();
               byte c = 0;
               for (int i = 0; i < u; i++)
               {
                   int address = a1 + i;
                   // A2M picks the memory kind for each source byte. A definition cell yields byte
                   // address % 4 of its four packed bytes, and a STRING_BUFFER slot yields its
                   // character cut to 8 bits.
                   switch (Forth.A2M(address))
                   {
                       case Forth.MEM_DEF:
                           c = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(address)].Definition[Forth.A2D(address)])[address % 4];
                           break;
                       case Forth.MEM_RSP:
                           // For MEM_RSP and MEM_PRM the word prints a message and returns at
                           // once. Bytes already copied stay written, and NEXT is not called.
                           Forth.DoOutput("MemoryType 1 Not Implemented", false);
                           return;
                       case Forth.MEM_PRM:
                           Forth.DoOutput("MemoryType 2 Not Implemented", false);
                           return;
                       case Forth.MEM_WRD:
                           c = (byte)Forth.STRING_BUFFER[Forth.A2A(address)];
                           break;
                   }

                   address = a2 + i;
                   switch (Forth.A2M(address))
                   {
                       // A definition cell is updated by read-modify-write: the int is unpacked,
                       // one byte is replaced and the whole int is written back, so the other
                       // three bytes are kept.
                       case Forth.MEM_DEF:
                           {
                               var tmp = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(address)].Definition[Forth.A2D(address)]);
                               tmp[address % 4] = c;
                               Forth.Dictionary[Forth.A2I(address)].Definition[Forth.A2D(address)] = tmp.iVal;
                           }
                           break;
                       case Forth.MEM_RSP:
                           Forth.DoOutput("MemoryType 1 Not Implemented", false);
                           return;
                       case Forth.MEM_PRM:
                           Forth.DoOutput("MemoryType 2 Not Implemented", false);
                           return;
                       case Forth.MEM_WRD:
                           // STRING_BUFFER holds chars, so the byte widens to a char with a value
                           // from 0 to 255.
                           Forth.STRING_BUFFER[Forth.A2A(address)] = (char)c;
                           break;
                   }
               }

               Forth.NEXT();
           }));

        /// <summary>
        /// Copies from the highest byte down, pushing a1+i, a2+i and 1 and running CMOVE for each
        /// single byte. A destination overlapping just above the source therefore receives the
        /// original bytes: 3 bytes from 100 to 101 move 102 to 103, then 101 to 102, then 100 to
        /// 101.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> C_MOVE_UP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CMOVE>", 0x00,
           delegate (DictionaryEntry e)
           {
               var count = Forth.POP_P_STACK();
               var a2 = Forth.POP_P_STACK();
               var a1 = Forth.POP_P_STACK();
               for (int i = count - 1; i >= 0; i--)
               {
                   Forth.PUSH_P_STACK(a1 + i);
                   Forth.PUSH_P_STACK(a2 + i);
                   Forth.PUSH_P_STACK(1);
                   C_MOVE.Value.Invoke();
               }

               Forth.NEXT();
           }));

        #endregion M new words

        #region F terminal halfword

        /// <summary>
        /// Parses the next name and looks it up with FIND. Only a result of -1 is skipped; every
        /// other result has its entry index passed to ForgetMarker.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> FORGET = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
           "FORGET",
           DictionaryEntry.F_NONE,
              delegate (DictionaryEntry e)
              {
                  WORD.Value.Invoke();
                  FIND.Value.Invoke();
                  var value = Forth.PARAM_STACK.Pop();
                  if (value != -1)
                  {
                      Forth.ForgetMarker(Forth.A2I(value));
                  }

                  Forth.NEXT();
              }));

        /// <summary>
        /// Lists names newest first by reversing a snapshot of the dictionary list. It skips
        /// entries whose F_HIDDEN bit is set, shows an empty or null name as {noname}, and ends the
        /// listing with a newline.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> WORDS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("WORDS", 0x00,
           delegate (DictionaryEntry e)
           {
               foreach (var d in Forth.Dictionary.ToArray().Reverse())
               {
                   if ((d.Flags & DictionaryEntry.F_HIDDEN) != DictionaryEntry.F_NONE)
                   {
                       continue;
                   }

                   Forth.DoOutput($"{(string.IsNullOrEmpty(d.Name) ? "{noname}" : d.Name)} ", false);
               }

               Forth.DoOutput(string.Empty, true);
               Forth.NEXT();
           }));

        /// <summary>
        /// In interpret mode it parses the next name and leaves FIND's result for (SEE). In compile
        /// mode it only writes a debug message, so (SEE) then pops whatever value is already on top
        /// of the stack.
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> SEE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SEE", 0x00,
           delegate (DictionaryEntry e)
           {
               switch (Forth.STATE)
               {
                   case Forth.COMPILE_MODE:
                       System.Diagnostics.Debug.Print(Forth.ErrorMarker + "SEE delegate in COMPILE_MODE");
                       break;
                   case Forth.IMMEDIATE_MODE:
                       WORD.Value.Invoke();
                       FIND.Value.Invoke();
                       break;
               }

               PAREN_SEE.Value.Invoke();
           }));

        /// <summary>
        /// Prints the parameter stack from bottom to top in the current BASE without changing it.
        /// ToArray lists the top item first, hence the Reverse.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> DOTS = new Lazy<DictionaryEntry>(() => new DictionaryEntry(".S", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.DoOutput("(", false);
               foreach (var i in Forth.PARAM_STACK.ToArray().Reverse())
               {
                   Forth.DoOutput(" {0}", Forth.DecimalToBase(i, Forth.BASE));
               }

               Forth.DoOutput(" ) ", false);
               Forth.NEXT();
           }));

        /// <summary>
        /// Only sets Shutdown. QUIT's loop sees the flag after the current INTERPRET call returns
        /// and then prints its closing line.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> BYE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("BYE", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.Shutdown = true;
               Forth.NEXT();
           }));

        /// <summary>
        /// Pops the byte count u and then the start address a. It prints a header of 16 byte
        /// columns with a separator after the eighth, then one row per 16-byte block, labelled with
        /// the address rounded down to a multiple of 16. Example: a = 0x105 and u = 20 print row
        /// 00000100 with five blank columns and bytes 05 to 0F, then row 00000110 with bytes 10 to
        /// 18.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> DUMP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DUMP", 0x00,
           delegate (DictionaryEntry e)
           {
               var u = Forth.POP_P_STACK();
               var a = Forth.POP_P_STACK();
               byte b = 0;
               var c = new Int32ByteUnion(0);

               Forth.DoOutput("  Addres -", false);
               for (var i = 0; i < 8; i++)
               {
                   Forth.DoOutput(" {0}", i.ToString("X2"));
               }

               Forth.DoOutput(" -", false);
               for (var i = 8; i < 16; i++)
               {
                   Forth.DoOutput(" {0}", i.ToString("X2"));
               }

               Forth.DoOutput("", true);

               // An unaligned start opens its row here. The label is printed, three spaces are
               // written for each skipped byte, and the separator's width is added when the start
               // is past byte 7, so the first value lines up under its header column.
               if ((a % 16) != 0)
               {
                   Forth.DoOutput("", true);
                   Forth.DoOutput("{0} -", ((a >> 4) << 4).ToString("X8"));
                   for (var i = 0; i < (a % 16); i++)
                   {
                       Forth.DoOutput(" ".PadRight(3), false);
                   }

                   if ((a % 16) > 7)
                   {
                       Forth.DoOutput("  ", false);
                   }
               }

               for (var i = 0; i < u; i++)
               {
                   // A 16-aligned address starts a new labelled row. An 8-aligned address inside a
                   // row gets the " -" separator that splits each row into two groups of eight.
                   if ((a % 16) == 0)
                   {
                       Forth.DoOutput("", true);
                       Forth.DoOutput("{0} -", ((a >> 4) << 4).ToString("X8"));
                   }
                   else if ((a % 8) == 0)
                   {
                       Forth.DoOutput(" -", false);
                   }

                   switch (Forth.A2M(a))
                   {
                       case Forth.MEM_DEF:
                           // The Int32ByteUnion c is reused for every byte; its iVal is
                           // overwritten before each read, and the indexer picks byte a % 4.
                           c.iVal = Forth.Dictionary[Forth.A2I(a)].Definition[Forth.A2D(a)];
                           b = c[a % 4];
                           break;
                       case Forth.MEM_RSP:
                           Forth.DoOutput("MemoryType 1 Not Implemented", false);
                           break;
                       case Forth.MEM_PRM:
                           Forth.DoOutput("MemoryType 2 Not Implemented", false);
                           break;
                       case Forth.MEM_WRD:
                           b = (byte)Forth.STRING_BUFFER[Forth.A2A(a)];
                           break;
                   }

                   // Each byte prints as a space and two hex digits, so it matches the
                   // three-character header columns.
                   Forth.DoOutput(" {0}", b.ToString("X2"));
                   a++;
               }

               Forth.DoOutput("", true);
               Forth.NEXT();
           }));

        #endregion F terminal halfword

        #region C core words

        /// <summary>
        /// ( a b c -- c a b ): the top value moves beneath the other two, which is the reverse of
        /// ROT.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> NROT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("-ROT", 0x00,
            delegate (DictionaryEntry e)
            {
                int c = Forth.POP_P_STACK();
                int b = Forth.POP_P_STACK();
                int a = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(c);
                Forth.PARAM_STACK.Push(a);
                Forth.PARAM_STACK.Push(b);
                Forth.NEXT();
            }));

        /// <summary>
        /// 2+, 2-, 4+ and 4- add or subtract a constant in int arithmetic, which wraps on overflow
        /// in the default unchecked context. Four is one definition cell in this file's byte
        /// addressing.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> INCR2 = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2+", 0x00, delegate (DictionaryEntry e)
        {
            var n = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(n + 2);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> DECR2 = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2-", 0x00, delegate (DictionaryEntry e)
        {
            var n = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(n - 2);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> INCR4 = new Lazy<DictionaryEntry>(() => new DictionaryEntry("4+", 0x00, delegate (DictionaryEntry e)
        {
            var n = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(n + 4);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> DECR4 = new Lazy<DictionaryEntry>(() => new DictionaryEntry("4-", 0x00, delegate (DictionaryEntry e)
        {
            var n = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(n - 4);
            Forth.NEXT();
        }));

        /// <summary>
        /// x is the top value and y the one beneath it, so 3 5 &lt;= tests 3 &lt;= 5 and pushes -1;
        /// &gt;= below uses the same order.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> LE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("<=", 0x00, delegate (DictionaryEntry e)
        {
            int x = Forth.POP_P_STACK();
            int y = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(y <= x ? -1 : 0);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> GE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(">=", 0x00, delegate (DictionaryEntry e)
        {
            int x = Forth.POP_P_STACK();
            int y = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(y >= x ? -1 : 0);
            Forth.NEXT();
        }));

        /// <summary>
        /// Compares the single popped value against zero; 0&gt;= below does the same with the
        /// opposite test, and both treat 0 as true.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> ZLE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("0<=", 0x00, delegate (DictionaryEntry e)
        {
            int x = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(x <= 0 ? -1 : 0);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> ZGE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("0>=", 0x00, delegate (DictionaryEntry e)
        {
            int x = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(x >= 0 ? -1 : 0);
            Forth.NEXT();
        }));

        /// <summary>
        /// The delegate does nothing. In cell lists LIT is a marker token, and the following cell
        /// holds its number, as laid out by INTERPRET, CONSTANT and the variable words and as
        /// decoded by (SEE).
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> LIT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("LIT", 0x00,
                  delegate (DictionaryEntry self)
                  {
                      // This word is an internal word
                  }));

        /// <summary>
        /// Marker token only. S" follows it with a length cell and the characters packed four per
        /// cell, the layout (SEE) decodes.
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> LITSTRING = new Lazy<DictionaryEntry>(() => new DictionaryEntry("LITSTRING", 0x00,
                  delegate (DictionaryEntry e)
                  {
                      // This word is an internal word
                  }));

        /// <summary>
        /// Pops the address (top) and then n, and subtracts n in place. A definition cell is
        /// changed as an int; a STRING_BUFFER slot is changed as a char, where (char)n keeps the
        /// low 16 bits and the result wraps at 16 bits.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> SUBSTORE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("-!", 0x00,
            delegate (DictionaryEntry e)
            {
                var a = Forth.POP_P_STACK();
                var n = Forth.POP_P_STACK();
                switch (Forth.A2M(a))
                {
                    case Forth.MEM_DEF:
                        Forth.Dictionary[Forth.A2I(a)].Definition[Forth.A2D(a)] -= n;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.STRING_BUFFER[Forth.A2A(a)] -= (char)n;
                        break;
                }

                Forth.NEXT();
            }));

        /// <summary>
        /// Threaded code for a variable-style word. Cells: 0 DOCOL, 1 LIT, 2 address, 3 BRANCH, 4
        /// operand 12, 5 LIT, 6 stored value, 7 EXIT. The address ((index + 1) &lt;&lt; 16) + 24
        /// points at byte offset 24, cell 6, which starts as Forth.DP at the moment the Lazy is
        /// evaluated. The index is one past the current last entry, so the address matches only if
        /// this entry is the next one appended.
        /// </summary>
        [Depends("DOCOL")]
        [Depends("BRANCH")]
        [Depends("EXIT")]
        private static readonly Lazy<DictionaryEntry> DP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DP", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , (((Forth.Dictionary.IndexOf(Forth.Dictionary.Last())+1)<<16)+24)
        , Forth.Locate("BRANCH")
        , 12
        , Forth.Locate("LIT")
        , Forth.DP
        , Forth.Locate("EXIT")
        }));

        /// <summary>
        /// Same layout as DP; cell 6 starts as Forth.LATEST when this Lazy is evaluated, and LIT
        /// pushes that cell's address.
        /// </summary>
        [Depends("DOCOL")]
        [Depends("BRANCH")]
        [Depends("EXIT")]
        private static readonly Lazy<DictionaryEntry> LATEST = new Lazy<DictionaryEntry>(() => new DictionaryEntry("LATEST", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , (((Forth.Dictionary.IndexOf(Forth.Dictionary.Last())+1)<<16)+24)
        , Forth.Locate("BRANCH")
        , 12
        , Forth.Locate("LIT")
        , Forth.LATEST
        , Forth.Locate("EXIT")
        }));

        private static readonly Lazy<DictionaryEntry> BUILTIN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("BUILT-IN", 0x00, delegate (DictionaryEntry e)
        {
            Forth.PARAM_STACK.Push(Forth.BUILT_IN);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> CURRKEY = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CURRKEY", 0x00, delegate (DictionaryEntry e)
        {
            Forth.PARAM_STACK.Push(Forth.CURRKEY);
            Forth.NEXT();
        }));

        /// <summary>
        /// Saves esi on the return stack, advances eax by four bytes, one cell in this file's
        /// addressing, and copies it into esi, so esi ends up one cell past where eax pointed. No
        /// NEXT call follows.
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> DOCOL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DOCOL", 0x00,
            delegate (DictionaryEntry e)
            {
                Forth.PUSH_R_STACK(Forth.esi);
                Forth.eax += 4;
                Forth.esi = Forth.eax;
            }));

        /// <summary>
        /// Pushes the byte offset of the return stack's top item at four bytes per item, so three
        /// items give 8. The % 0x40000000 keeps a positive result below 2^30. An empty stack gives
        /// -4, since the C# remainder keeps the dividend's sign.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> RSPFETCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("RSP@", 0x00, delegate (DictionaryEntry e)
        {
            Forth.PARAM_STACK.Push((((Forth.RETURN_STACK.Count) - 1) << 2) % 0x40000000);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> RDROP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("RDROP", 0x00, delegate (DictionaryEntry e)
        {
            Forth.POP_R_STACK();
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> DSPFETCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DSP@", 0x00, delegate (DictionaryEntry e)
        {
            // The byte offset is computed from the count before this push, so three items give 8
            // and an empty stack gives -4.
            Forth.PARAM_STACK.Push(((Forth.PARAM_STACK.Count) - 1) << 2);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> DROPALL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DROPALL", 0x00, delegate (DictionaryEntry e)
        {
            Forth.PARAM_STACK.Clear();
            Forth.NEXT();
        }));

        /// <summary>
        /// Pops a length and an address, masks the address with MTM, and converts the token in the
        /// current BASE. It pushes the converted value and then the count of unconverted
        /// characters, so 0 on top means success. A nonzero count also prints an error line.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> NUMBER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("NUMBER", 0x00,
                  delegate (DictionaryEntry e)
                  {
                      int u = Forth.POP_P_STACK();
                      int a = Forth.POP_P_STACK() & Forth.MTM;

                      // number returns a number and number of unconverted chars
                      int unconverted = Forth.BaseToDecimal(Forth.FetchWord(a, u), Forth.BASE, out int tResult);

                      // we need to push these two items back on the stack.
                      Forth.PARAM_STACK.Push(tResult);

                      if (unconverted != 0)
                      {
                          Forth.DoOutput(Forth.ErrorMarker + "Invalid Number", true);
                      }

                      Forth.PARAM_STACK.Push(unconverted);
                      Forth.NEXT();
                  }));

        /// <summary>
        /// Pops one value and pushes it back unchanged, so the stack keeps its content; &gt;DFA
        /// below and &gt;BODY behave the same way.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> TCFA = new Lazy<DictionaryEntry>(() => new DictionaryEntry(">CFA", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK(Forth.POP_P_STACK());
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> TDFA = new Lazy<DictionaryEntry>(() => new DictionaryEntry(">DFA", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PARAM_STACK.Push(Forth.POP_P_STACK());
               Forth.NEXT();
           }));

        /// <summary>
        /// Toggles F_HIDDEN rather than setting it. Colon and semicolon each call it once on the
        /// same entry: the first call hides the entry while its body is compiled, and the second
        /// shows it again.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> HIDDEN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("HIDDEN", 0x00,
           delegate (DictionaryEntry e)
           {
               var i = Forth.POP_P_STACK();
               var ndx = Forth.A2I(i);
               Forth.Dictionary[ndx].ToggleHide();
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> HIDE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("HIDE", 0x00,
           delegate (DictionaryEntry e)
           {
               // Parses the next name, finds it with Locate and toggles its hidden flag. It then
               // runs EXIT's delegate, which does nothing, and calls no NEXT.
               WORD.Value.Invoke();
               var u = Forth.POP_P_STACK();
               var a = Forth.POP_P_STACK() & Forth.MTM;
               int i = Forth.Locate(Forth.FetchWord(a, u));

               // HIDE WORD
               var ndx = Forth.A2I(i);
               Forth.Dictionary[ndx].ToggleHide();
               EXIT.Value.Invoke();
           }));

        /// <summary>
        /// Handles one token per call. It reads the token with WORD, runs or compiles a found word
        /// according to STATE, and otherwise parses the token as a number in BASE. QUIT calls it in
        /// a loop, and EVALUATE calls it once.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> INTERPRET = new Lazy<DictionaryEntry>(() => new DictionaryEntry("INTERPRET", 0x00,
           delegate (DictionaryEntry e)
           {
               // When neither the host nor the queue has input, or the only queued character is a
               // newline, the ok prompt is written and the queue is emptied before WORD reads the
               // next token.
               if (((Forth.DoInputAvailable() || Forth.input.Count != 0) && !(Forth.input.Count == 1 && Forth.input.Peek() == '\n')) == false)
               {
                   Forth.DoOutput(Forth.OkMarker, false);
                   Forth.input.Clear();
               }

               WORD.Value.Invoke();

               var u = Forth.POP_P_STACK();
               var a = Forth.POP_P_STACK() & Forth.MTM;
               // The address is masked with MTM, as every reader of WORD's result in this file
               // does, before FetchWord copies the token from STRING_BUFFER.
               var s = Forth.FetchWord(a, u, true);

               // Locate returns -1 for an unknown name; otherwise it returns the entry address,
               // which A2I turns back into a list index.
               int i = Forth.Locate(s);
               if (i != -1)
               {
                   switch (Forth.STATE)
                   {
                       case Forth.IMMEDIATE_MODE:
                           // In interpret mode the word is immediately executed
                           Forth.Dictionary[Forth.A2I(i)].Invoke();
                           break;
                       case Forth.COMPILE_MODE:
                           // Words flagged F_IMMED, such as semicolon, [, ['], S", TO and
                           // POSTPONE, run even while compiling. All other words are appended to
                           // the newest entry as their address.
                           if ((Forth.Dictionary[Forth.A2I(i)].Flags & DictionaryEntry.F_IMMED) == DictionaryEntry.F_IMMED)
                           {
                               Forth.Dictionary[Forth.A2I(i)].Invoke();
                           }
                           else
                           {
                               // In compile mode the word token is appended to the compiled dictionary
                               Forth.PARAM_STACK.Push(i);
                               COMMA.Value.Invoke();
                           }

                           break;
                   }
               }
               else if (u != 0)
               {
                   // Not a word, try number
                   int number;
                   // Reached only for a nonempty token that is not a word. An empty token (u == 0)
                   // falls straight through to NEXT with no effect.
                   switch (Forth.STATE)
                   {
                       case Forth.IMMEDIATE_MODE:
                           try
                           {
                               // BaseToDecimal returns the number of characters it could not
                               // convert. Its result is pushed even when that count is nonzero,
                               // and the Invalid Number line is printed afterwards.
                               int r1 = Forth.BaseToDecimal(s, Forth.BASE, out number);
                               Forth.PARAM_STACK.Push(number);

                               if (r1 != 0)
                               {
                                   Forth.DoOutput(Forth.ErrorMarker + "Invalid Number", true);
                               }
                           }
                           catch (FormatException x)
                           {
                               // A FormatException from the conversion is reported as an unknown
                               // token, and nothing is pushed, because the exception leaves before
                               // the Push.
                               Forth.DoOutput(string.Format(Forth.ErrorMarker + "Word not found and not convertable to a BASE {0} number.", Forth.BASE), true);
                               System.Diagnostics.Debug.Print(x.Message);
                           }

                           break;
                       case Forth.COMPILE_MODE:
                           // In compile mode a number becomes two cells, the LIT token and then
                           // the value, both appended through COMMA. This path has no
                           // FormatException handler, so such an exception reaches QUIT's general
                           // handler.
                           Forth.PARAM_STACK.Push(Forth.Locate("LIT"));
                           COMMA.Value.Invoke();
                           int r2 = Forth.BaseToDecimal(s, Forth.BASE, out number);
                           Forth.PARAM_STACK.Push(number);

                           if (r2 != 0)
                           {
                               Forth.DoOutput(Forth.ErrorMarker + "Invalid Number", true);
                           }

                           COMMA.Value.Invoke();
                           break;
                   }
               }

               Forth.NEXT();
           }));

        /// <summary>
        /// The delegate is empty. BRANCH and 0BRANCH are tokens whose next cell is an operand;
        /// (SEE) prints that operand in parentheses, and the variable words store 12 there.
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> BRANCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("BRANCH", 0x00,
           delegate (DictionaryEntry e)
           {
               // This word is an internal word. `BRANCH' is the name of the associated codeword.
           }));

        internal static readonly Lazy<DictionaryEntry> ZBRANCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("0BRANCH", 0x00,
           delegate (DictionaryEntry e)
           {
               // This word is an internal word. `0BRANCH' is the name of the associated codeword.
           }));

        /// <summary>
        /// Prints its message and goes on; DOES&gt; compiles this token into definitions.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> DODOES = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DODOES", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.DoOutput("DODOES Not Implemented", true);
               Forth.NEXT();
           }));

        /// <summary>
        /// Empties STRING_BUFFER, so addresses and lengths pushed earlier by WORD, PARSE or #&gt;
        /// no longer refer to their text.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> ABEND = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ABEND", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.STRING_BUFFER.Clear();
               Forth.NEXT();
           }));

        /// <summary>
        /// Prints one entry name for each return stack value, top first in the order ToArray gives.
        /// Each value is treated as an address and mapped to an entry through A2I.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PRINT_STACK_TRACE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("PRINT-STACK-TRACE", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.DoOutput("( ", false);
               foreach (var i in Forth.RETURN_STACK.ToArray())
               {
                   Forth.DoOutput($"{Forth.Dictionary[Forth.A2I(i)].Name} ", false);
               }

               Forth.DoOutput(") ", false);
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> PAREN_DO = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(DO)", 0x00,
           delegate (DictionaryEntry e)
           {
               SWAP.Value.Invoke();
               Forth.PUSH_R_STACK(Forth.POP_P_STACK());
               Forth.PUSH_R_STACK(Forth.POP_P_STACK());
           }));

        internal static readonly Lazy<DictionaryEntry> PAREN_LOOP = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("(LOOP)", 0x00, delegate (DictionaryEntry e)
           {
           }));

        /// <summary>
        /// Pops an entry address and prints that entry's name with no trailing space or newline.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PRINT_ID = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ID.", 0x00,
           delegate (DictionaryEntry e)
           {
               var i = Forth.POP_P_STACK();
               var ndx = Forth.A2I(i);
               Forth.DoOutput(Forth.Dictionary[ndx].Name, false);
           }));

        /// <summary>
        /// Immediate. It finds the next name, which must be a VALUE whose number sits in cell 2
        /// (byte offset 8). While compiling it appends LIT (address + 8) +! to the newest entry, so
        /// the addition happens when that entry runs. When interpreting it adds the popped number
        /// to cell 2 at once. Example: 5 VALUE X, then 3 +TO X, makes X push 8.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PLUSTO = new Lazy<DictionaryEntry>(() => new DictionaryEntry("+TO", DictionaryEntry.F_IMMED,
           delegate (DictionaryEntry e)
           {
               WORD.Value.Invoke();
               FIND.Value.Invoke();
               int i = Forth.POP_P_STACK();
               switch (Forth.STATE)
               {
                   case Forth.COMPILE_MODE:
                       Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("LIT"));
                       Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(i + 8);
                       Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("+!"));
                       break;
                   case Forth.IMMEDIATE_MODE:
                       Forth.Dictionary[Forth.A2I(i)].Definition[2] += Forth.POP_P_STACK();
                       break;
               }
           }));

        /// <summary>
        /// Maps any address to the start address of its entry. If the index is in range and the
        /// cell offset lies inside the definition, or is 0 (which also covers an empty entry), it
        /// pushes I2A(index); otherwise it pushes 0. Example: an address in cell 3 of entry 40
        /// yields entry 40's base address.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> CFALOOKUP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CFA>", 0x00, delegate (DictionaryEntry e)
        {
            int d = Forth.POP_P_STACK();
            int i = Forth.A2I(d);
            if ((i >= 0) && (i < Forth.Dictionary.Count) && ((Forth.A2D(d) < Forth.Dictionary[i].Definition.Count) || (Forth.A2D(d) == 0)))
            {
                System.Diagnostics.Debug.Print("CFA> Found {0}, Length {1} Cell(s)", Forth.Dictionary[i].Name, Forth.Dictionary[i].Definition.Count);
                d = Forth.I2A(i);
            }
            else
            {
                d = 0;
            }

            Forth.PUSH_P_STACK(d);
            Forth.NEXT();
        }));

        /// <summary>
        /// Copies one byte from the deeper address i to the top address j, each resolved by its own
        /// memory kind. A definition cell is rewritten with only the target byte changed.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> CCOPY = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C@C!", 0x00, delegate (DictionaryEntry e)
        {
            int j = Forth.POP_P_STACK();
            int i = Forth.POP_P_STACK();
            byte v = 0;

            switch (Forth.A2M(i))
            {
                case Forth.MEM_DEF:
                    Int32ByteUnion k = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(i)].Definition[Forth.A2D(i)]);
                    v = k[i % 4];
                    break;
                case Forth.MEM_RSP:
                    Forth.DoOutput("MemoryType 1 Not Implemented", false);
                    break;
                case Forth.MEM_PRM:
                    Forth.DoOutput("MemoryType 2 Not Implemented", false);
                    break;
                case Forth.MEM_WRD:
                    v = (byte)Forth.STRING_BUFFER[Forth.A2A(i)];
                    break;
            }

            switch (Forth.A2M(j))
            {
                case Forth.MEM_DEF:
                    Int32ByteUnion cell = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(j)].Definition[Forth.A2D(j)]);
                    cell[j % 4] = v;
                    Forth.Dictionary[Forth.A2I(j)].Definition[Forth.A2D(j)] = cell.iVal;
                    break;
                case Forth.MEM_RSP:
                    Forth.DoOutput("MemoryType 1 Not Implemented", false);
                    break;
                case Forth.MEM_PRM:
                    Forth.DoOutput("MemoryType 2 Not Implemented", false);
                    break;
                case Forth.MEM_WRD:
                    Forth.STRING_BUFFER[Forth.A2A(j)] = (char)v;
                    break;
            }

            Forth.NEXT();
        }));

        /// <summary>
        /// Logical right shift on the unsigned pattern, so the top bit becomes 0: -1 (0xFFFFFFFF)
        /// gives 0x7FFFFFFF, where 2/ would keep the sign.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> UTWODIV = new Lazy<DictionaryEntry>(() => new DictionaryEntry("U2/", 0x00, delegate (DictionaryEntry e)
        {
            uint v1 = (uint)Forth.POP_P_STACK();
            Forth.PUSH_P_STACK((int)(v1 >> 1));
        }));

        /// <summary>
        /// Both cells are made unsigned by casting through uint before widening to long, and the
        /// word pushes the remainder and then the quotient. Example: -1 16 U/MOD divides 4294967295
        /// by 16, leaving remainder 15 under quotient 268435455. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> UDIVMOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("U/MOD", 0x00, delegate (DictionaryEntry e)
        {
            long v1 = (uint)Forth.POP_P_STACK();
            long v2 = (uint)Forth.POP_P_STACK();
            long v4;
            long v3 = Math.DivRem(v2, v1, out v4);
            Forth.PARAM_STACK.Push((int)v4);
            Forth.PARAM_STACK.Push((int)v3);
            Forth.NEXT();
        }));

        /// <summary>
        /// Hidden entry whose only action is an error message naming address 0. EXECUTE and
        /// POSTPONE act only on entry indexes above 0.
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> XYYZ = new Lazy<DictionaryEntry>(() => new DictionaryEntry("XYYZ", DictionaryEntry.F_HIDDEN, delegate (DictionaryEntry e)
        {
            Forth.DoOutput(Forth.ErrorMarker + "This Forth Word is reserved to protect Address 0", false);
            Forth.NEXT();
        }));

        /// <summary>
        /// Marker token with an empty delegate. VARIABLE, ALLOT and S" place it in front of raw
        /// data cells, and (SEE) prints every cell after it as a bracketed number list.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> DATA_MARKER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DATA-MARKER", 0x00,
           delegate (DictionaryEntry e)
           {
               // This word is an internal word
           }));

        private static readonly Lazy<DictionaryEntry> RETURN_STACK_DEPTH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("RDEPTH", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PARAM_STACK.Push(Forth.RETURN_STACK.Count);
               Forth.NEXT();
           }));

        /// <summary>
        /// Prints the parameter stack from bottom to top in plain decimal, ignoring BASE, unlike
        /// .S.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PRINT_PARAM_STACK = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry(".STACK", 0x00, delegate (DictionaryEntry e)
           {
               Forth.DoOutput("( ", false);
               foreach (var i in Forth.PARAM_STACK.ToArray().Reverse())
               {
                   Forth.DoOutput($"{i} ", false);
               }

               Forth.DoOutput(") ", false);
               Forth.NEXT();
           }));

        /// <summary>
        /// Prints the float stack in E notation, in the order ToArray returns it, without the
        /// Reverse that .STACK applies.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PRINT_FPARAM_STACK = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry(".FSTACK", 0x00, delegate (DictionaryEntry e)
           {
               Forth.DoOutput("( ", false);
               foreach (var i in Forth.FPARAM_STACK.ToArray())
               {
                   Forth.DoOutput($"{i.ToString("E")} ", false);
               }

               Forth.DoOutput(") ", false);
               Forth.NEXT();
           }));

        /// <summary>
        /// Looks up the next name, then searches the static non-public fields of Library and then
        /// of Words for one whose GetWordName equals the entry's name, and prints that name with
        /// GetSyntax. found starts true when FIND gave -1, so both searches are skipped and "( n/a
        /// )" is printed. That line is also printed when no field matches.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PRINT_SYNTAX = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("SYNTAX", 0x00, delegate (DictionaryEntry e)
           {
               WORD.Value.Invoke();
               FIND.Value.Invoke();
               var address = Forth.PARAM_STACK.Pop();
               var ndx = Forth.A2I(address);
               var found = address == -1;
               if (found == false)
               {
                   var str = Forth.Dictionary[ndx].Name;
                   // BindingFlags.NonPublic matches private and internal static fields alike, so
                   // every word field declared in this file is a candidate in the Words search.
                   FieldInfo[] fi = typeof(Library).GetFields(BindingFlags.Static | BindingFlags.NonPublic);
                   foreach (FieldInfo i in fi)
                   {
                       if (Forth.GetWordName(i).Equals(str) == false)
                       {
                           continue;
                       }

                       Forth.DoOutput(string.Concat(Forth.GetWordName(i), " ", Forth.GetSyntax(i)).Trim(), false);
                       found = true;
                       break;
                   }
               }

               if (found == false)
               {
                   var str = Forth.Dictionary[ndx].Name;
                   FieldInfo[] fi = typeof(Words).GetFields(BindingFlags.Static | BindingFlags.NonPublic);
                   foreach (FieldInfo i in fi)
                   {
                       if (Forth.GetWordName(i).Equals(str) == false)
                       {
                           continue;
                       }

                       Forth.DoOutput(string.Concat(Forth.GetWordName(i), " ", Forth.GetSyntax(i)).Trim(), false);
                       found = true;
                       break;
                   }
               }

               if (found == false || address == -1)
               {
                   Forth.DoOutput("( n/a ) ", false);
               }

               Forth.NEXT();
           }));

        /// <summary>
        /// Same lookup as SYNTAX, but for a match it prints the word set from GetWordSet together
        /// with that set's description from the WordSets type.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> SET = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("SET", 0x00, delegate (DictionaryEntry e)
           {
               WORD.Value.Invoke();
               FIND.Value.Invoke();
               var address = Forth.PARAM_STACK.Pop();
               var ndx = Forth.A2I(address);
               var found = address == -1;
               if (found == false)
               {
                   var str = Forth.Dictionary[ndx].Name;
                   FieldInfo[] fi = typeof(Library).GetFields(BindingFlags.Static | BindingFlags.NonPublic);
                   foreach (FieldInfo i in fi)
                   {
                       if (Forth.GetWordName(i).Equals(str) == false)
                       {
                           continue;
                       }

                       Forth.DoOutput(Forth.GetWordSet(i) + " ( " + Forth.GetDescription(typeof(WordSets), Forth.GetWordSet(i)) + " )", false);
                       found = true;
                       break;
                   }
               }

               if (found == false)
               {
                   var str = Forth.Dictionary[ndx].Name;
                   FieldInfo[] fi = typeof(Words).GetFields(BindingFlags.Static | BindingFlags.NonPublic);
                   foreach (FieldInfo i in fi)
                   {
                       if (Forth.GetWordName(i).Equals(str) == false)
                       {
                           continue;
                       }

                       Forth.DoOutput(Forth.GetWordSet(i) + " ( " + Forth.GetDescription(typeof(WordSets), Forth.GetWordSet(i)) + " )", false);
                       found = true;
                       break;
                   }
               }

               if (found == false || address == -1)
               {
                   Forth.DoOutput("( n/a ) ", false);
               }

               Forth.NEXT();
           }));

        /// <summary>
        /// Takes the next token as a directory path and lists the files directly inside it;
        /// EnumerateFiles does not recurse. It pushes -1 on success, and 0 with an error line when
        /// the path is empty or not an existing directory. WORD splits at whitespace, so a path
        /// containing spaces cannot be given, even in quotes.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> LIST_FILES = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("LIST-FILES", 0x00, delegate (DictionaryEntry e)
           {
               WORD.Value.Invoke();
               var u = Forth.POP_P_STACK();
               var a = Forth.POP_P_STACK();
               // Trim removes double quotes first and single quotes second, so the token "'docs'"
               // becomes docs.
               var path = Forth.FetchWord(a, u).Trim('\"').Trim('\'');

               if ((string.IsNullOrEmpty(path) == false) && Directory.Exists(path))
               {
                   var entries = Directory.EnumerateFiles(path).ToList();
                   Forth.DoOutput(string.Format("Listing {0} files\r", entries.Count), true);

                   Forth.DoOutput("", true);
                   foreach (var p in entries)
                   {
                       // Entries that start with the path plus the platform separator are shown
                       // relative to the path; for example, docs/a.fs under path docs prints as
                       // a.fs where the separator is /. Other entries are shown in full.
                       if (p.StartsWith(path + Path.DirectorySeparatorChar))
                       {
                           Forth.DoOutput(string.Format(" {0}", p.Remove(0, (path + Path.DirectorySeparatorChar).Length)), true);
                       }
                       else
                       {
                           Forth.DoOutput(string.Format(" {0}", p), true);
                       }
                   }

                   Forth.DoOutput("", true);
                   Forth.PUSH_P_STACK(-1);
               }
               else
               {
                   Forth.DoOutput(Forth.ErrorMarker + string.Format("Directory '{0}' not found.", path), true);
                   Forth.PUSH_P_STACK(0);
               }

               Forth.NEXT();
           }));

        /// <summary>
        /// Queues the file's text on Forth.input for INTERPRET to read later, instead of running it
        /// now. The -1 or 0 flag is pushed before any of that text is interpreted.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> LOAD_FILE = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("LOAD-FILE", 0x00, delegate (DictionaryEntry e)
           {
               WORD.Value.Invoke();
               var u = Forth.POP_P_STACK();
               var a = Forth.POP_P_STACK();
               var path = Forth.FetchWord(a, u).Trim('\"').Trim('\'');

               if ((string.IsNullOrEmpty(path) == false) && File.Exists(path))
               {
                   var text = File.ReadAllText(path);
                   Forth.DoOutput(string.Format("Reading {0} characters", text.Length), true);

                   // Every carriage return becomes a newline, so a CRLF pair yields two newlines
                   // and a lone CR still ends a line; WORD treats both as whitespace.
                   foreach (char c in text)
                   {
                       if (c == '\r')
                       {
                           Forth.input.Enqueue('\n');
                       }
                       else
                       {
                           Forth.input.Enqueue(c);
                       }
                   }

                   // A final newline is added when missing, so the file's last token is followed
                   // by whitespace.
                   if (text.EndsWith("\n") == false)
                   {
                       Forth.input.Enqueue('\n');
                   }

                   Forth.PUSH_P_STACK(-1);
               }
               else
               {
                   Forth.DoOutput(Forth.ErrorMarker + string.Format("File '{0}' not found.", path), true);
                   Forth.PUSH_P_STACK(0);
               }

               Forth.NEXT();
           }));

        /// <summary>
        /// Same queuing as LOAD-FILE, but the text comes from GetWebPage when the token is a
        /// well-formed absolute URI. A malformed URI or a null page pushes 0 and prints an error
        /// line.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> LOAD_URL = new Lazy<DictionaryEntry>(() =>
         new DictionaryEntry("LOAD-URL", 0x00, delegate (DictionaryEntry e)
         {
             WORD.Value.Invoke();
             var u = Forth.POP_P_STACK();
             var a = Forth.POP_P_STACK();
             var path = Forth.FetchWord(a, u).Trim('\"').Trim('\'');

             var text = (string.IsNullOrEmpty(path) == false) && Uri.IsWellFormedUriString(path, UriKind.Absolute) ? Forth.GetWebPage(new Uri(path)) : null;
             if (text != null)
             {
                 Forth.DoOutput(string.Format("Reading {0} characters", text.Length), true);

                 foreach (char c in text)
                 {
                     if (c == '\r')
                     {
                         Forth.input.Enqueue('\n');
                     }
                     else
                     {
                         Forth.input.Enqueue(c);
                     }
                 }

                 if (text.EndsWith("\n") == false)
                 {
                     Forth.input.Enqueue('\n');
                 }

                 Forth.PUSH_P_STACK(-1);
             }
             else
             {
                 Forth.DoOutput(Forth.ErrorMarker + string.Format("Url '{0}' not found.", path), true);
                 Forth.PUSH_P_STACK(0);
             }

             Forth.NEXT();
         }));

        /// <summary>
        /// Same variable layout as DP; cell 6 starts as -1 when Forth.TRACE was true at
        /// construction, and as 0 otherwise.
        /// </summary>
        [Depends("EXIT")]
        private static readonly Lazy<DictionaryEntry> TRACE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TRACE", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , (((Forth.Dictionary.IndexOf(Forth.Dictionary.Last())+1)<<16)+24)
        , Forth.Locate("BRANCH")
        , 12
        , Forth.Locate("LIT")
        , Forth.TRACE == true ? -1 : 0
        , Forth.Locate("EXIT")
        }));

        /// <summary>
        /// Threaded code for -1 TRACE !: TRACE pushes the address of its own cell, and ! stores -1
        /// there. TRACEOFF below stores 0 the same way.
        /// </summary>
        [Depends("STORE")]
        [Depends("EXIT")]
        private static readonly Lazy<DictionaryEntry> TRACEON = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TRACEON", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , -1
        , Forth.Locate("TRACE")
        , Forth.Locate("!")
        , Forth.Locate("EXIT")
        }));

        [Depends("STORE")]
        [Depends("EXIT")]
        private static readonly Lazy<DictionaryEntry> TRACEOFF = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TRACEOFF", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , 0
        , Forth.Locate("TRACE")
        , Forth.Locate("!")
        , Forth.Locate("EXIT")
        }));

        private static readonly Lazy<DictionaryEntry> VERSION = new Lazy<DictionaryEntry>(() => new DictionaryEntry("VERSION", 0x00, delegate (DictionaryEntry e)
        {
            // Encodes the version as 100 × Major + Revision, so Major 1 and Revision 7 push 107.
            Forth.PARAM_STACK.Push((100 * Forth.SharpForthVersion.Major) + Forth.SharpForthVersion.Revision);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> F_IMMED = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F_IMMED", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PARAM_STACK.Push(DictionaryEntry.F_IMMED);
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> F_HIDDEN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F_HIDDEN", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PARAM_STACK.Push(DictionaryEntry.F_HIDDEN);
               Forth.NEXT();
           }));

        /// <summary>
        /// Hidden. Pops a name's length and address, appends a new entry with that name, and makes
        /// it LATEST. It then sets DP to LATEST plus four bytes per existing cell, which is the
        /// address just past the entry's last cell. CREATE reaches it with WORD's two results, and
        /// :NONAME with two LIT 0 cells.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PAREN_CREATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(CREATE)", DictionaryEntry.F_HIDDEN,
           delegate (DictionaryEntry e)
           {
               var u = Forth.POP_P_STACK();
               var a = Forth.POP_P_STACK() & Forth.MTM;
               var s = Forth.FetchWord(a, u, true);
               Forth.Dictionary.Add(new DictionaryEntry(s, 0x00));
               Forth.LATEST = Forth.I2A(Forth.Dictionary.Count - 1);
               Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
           }));

        /// <summary>
        /// Prints the startup banner, including SharpForthVersion. QUIT shows it at start and again
        /// after a .NET exception.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> WELCOME = new Lazy<DictionaryEntry>(() => new DictionaryEntry("WELCOME", 0x00, delegate (DictionaryEntry e)
        {
            Forth.DoOutput(string.Empty, true);
            Forth.DoOutput(" · Welcome to SharpForth !", true);
            Forth.DoOutput(string.Empty, true);
            Forth.DoOutput(string.Format(" · Version: v{0}", Forth.SharpForthVersion), true);
            Forth.DoOutput(string.Empty, true);
            Forth.DoOutput(" · SharpForth is a managed Forth written in 100% C# without assembly code.", true);
            Forth.DoOutput(" · SharpForth is inspired from JonesForth, JonesForthInC and bb4wForth.", true);
            Forth.DoOutput(" · SharpForth can be found at https://forth.example/", true);
            Forth.DoOutput(string.Empty, true);
        }));

        internal static readonly Lazy<DictionaryEntry> PAREN_SEE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(SEE)", DictionaryEntry.F_HIDDEN,
           delegate (DictionaryEntry e)
           {
               var ndx = Forth.PARAM_STACK.Pop();
               if (ndx == -1)
               {
                   Forth.NEXT();
                   return;
               }

               DictionaryEntry self = Forth.Dictionary[Forth.A2I(ndx)];

               if (self.IsSharpCode == false)
               {
                   int pc = 0;

                   // The first cell decides the format: a DOCOL token marks threaded code, and an
                   // empty or differently started definition is shown as raw data.
                   if (self.Definition.Count != 0 && Forth.Dictionary[Forth.A2I(self.Definition[0])].Name.Equals(DOCOL.Value.Name))
                   {
                       while (pc < self.Definition.Count)
                       {
                           int tmp = Forth.A2I(self.Definition[pc]);
                           if (Forth.Dictionary[tmp].Name.Equals(DOCOL.Value.Name))
                           {
                               Forth.DoOutput(": {0} ", self.Name);
                               if ((self.Flags & DictionaryEntry.F_IMMED) == DictionaryEntry.F_IMMED)
                               {
                                   Forth.DoOutput("{0} ", "IMMEDIATE");
                               }
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(LIT.Value.Name))
                           {
                               // LIT consumes the next cell and prints it in the current BASE with
                               // NumericPrefix's marker, so a VARIABLE's stored address appears
                               // here as a plain number.
                               pc++;
                               Forth.DecimalToBase(self.Definition[pc], Forth.BASE, out string str);
                               Forth.DoOutput("{0} ", Forth.NumericPrefix(str, Forth.BASE));
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(EXIT.Value.Name))
                           {
                               // The trailing EXIT that semicolon appends is left out. An EXIT
                               // elsewhere, as in the VARIABLE and ALLOT layouts, is printed.
                               if (pc != self.Definition.Count - 1)
                               {
                                   Forth.DoOutput("{0} ", Forth.Dictionary[tmp].Name);
                               }
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(BRANCH.Value.Name))
                           {
                               // Branch and loop tokens consume their operand cell and print it in
                               // parentheses, in the current BASE.
                               Forth.DoOutput("{0} ", Forth.Dictionary[tmp].Name);
                               pc++;
                               Forth.DecimalToBase(self.Definition[pc], Forth.BASE, out string str);
                               Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(str, Forth.BASE));
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(ZBRANCH.Value.Name))
                           {
                               Forth.DoOutput("{0} ", Forth.Dictionary[tmp].Name);
                               pc++;
                               Forth.DecimalToBase(self.Definition[pc], Forth.BASE, out string str);
                               Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(str, Forth.BASE));
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(PAREN_LOOP.Value.Name))
                           {
                               Forth.DoOutput("{0} ", Forth.Dictionary[tmp].Name);
                               pc++;
                               Forth.DecimalToBase(self.Definition[pc], Forth.BASE, out string str);
                               Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(str, Forth.BASE));
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(PAREN_PLUS_LOOP.Value.Name))
                           {
                               Forth.DoOutput("{0} ", Forth.Dictionary[tmp].Name);
                               pc++;
                               Forth.DecimalToBase(self.Definition[pc], Forth.BASE, out string str);
                               Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(str, Forth.BASE));
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(LITSTRING.Value.Name) || Forth.Dictionary[tmp].Name.Equals(PAREN_ABORT_QUOTE.Value.Name))
                           {
                               if (Forth.Dictionary[tmp].Name.Equals(PAREN_ABORT_QUOTE.Value.Name))
                               {
                                   Forth.DoOutput("ABORT\"", false);
                               }
                               else
                               {
                                   Forth.DoOutput("\"", false);
                               }

                               // Layout after the token: a length cell, then the characters packed
                               // four per cell. Example with len 5: the characters come from two
                               // cells, pc += ((5+3)>>2)-1 = 1 moves to the second data cell, and
                               // the pc++ at the loop end steps past it. With len 0 there is no
                               // data cell, and the -1 step lands back on the length cell before
                               // that same pc++.
                               pc++;
                               int len = self.Definition[pc];
                               pc++;
                               for (int i = 0; i < len; i++)
                               {
                                   // cell[i % 4] takes byte i % 4 of cell pc + i/4, matching the
                                   // order in which S" and ABORT" fill the cells.
                                   using (var cell = new Int32ByteUnion(self.Definition[pc + (i >> 2)]))
                                   {
                                       Forth.DoOutput("{0}", (char)cell[i % 4]);
                                   }
                               }

                               pc += ((len + 3) >> 2) - 1;
                               Forth.DoOutput("\" ", false);
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(BRACKET_TICK.Value.Name))
                           {
                               pc++;
                               // The cell after a ['] token is printed as the name of the entry it
                               // addresses.
                               Forth.DoOutput("['] {0} ", Forth.Dictionary[Forth.A2I(self.Definition[pc])].Name);
                           }
                           else if (Forth.Dictionary[tmp].Name.Equals(DATA_MARKER.Value.Name))
                           {
                               // Everything after DATA-MARKER is data, so the rest of the
                               // definition is printed as numbers, and the outer loop ends with pc
                               // at the end.
                               pc++;
                               Forth.DoOutput("[ ", false);
                               while (pc < self.Definition.Count)
                               {
                                   Forth.DecimalToBase(self.Definition[pc++], Forth.BASE, out string digits);
                                   Forth.DoOutput("{0} ", Forth.NumericPrefix(digits, Forth.BASE));
                               }

                               Forth.DoOutput("] ", false);
                           }
                           else
                           {
                               Forth.DoOutput("{0} ", Forth.Dictionary[tmp].Name);
                           }

                           pc++;
                       }
                   }
                   else
                   {
                       Forth.DoOutput("[ ", false);
                       while (pc < self.Definition.Count)
                       {
                           Forth.DecimalToBase(self.Definition[pc++], Forth.BASE, out string tmp);
                           Forth.DoOutput("{0} ", Forth.NumericPrefix(tmp, Forth.BASE));
                       }

                       Forth.DoOutput("] ", false);
                   }
               }
               else
               {
                   Forth.DoOutput("( {0} ) ", "C# Code");
               }

               Forth.DoOutput(";", true);
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> FLUSH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FLUSH", 0x00,
           delegate (DictionaryEntry e)
           {
               // Discards every queued input character, including text queued by LOAD-FILE,
               // LOAD-URL or EVALUATE that has not been read yet.
               Forth.input.Clear();
           }));

        private static readonly Lazy<DictionaryEntry> ELAPSED = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ELAPSED", 0x00,
           delegate (DictionaryEntry e)
           {
               // Milliseconds since QUIT stored START_TICKS. The long is cast to int, so after
               // about 24.8 days (2147483647 ms) the pushed value wraps.
               Forth.PUSH_P_STACK((int)((DateTime.Now.Ticks - Forth.START_TICKS) / TimeSpan.TicksPerMillisecond));
           }));

        private static readonly Lazy<DictionaryEntry> TERM_WIDTH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TERM-WIDTH", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK(Forth.TerminalWidth);
           }));

        private static readonly Lazy<DictionaryEntry> TERM_HEIGHT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TERM-HEIGHT", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK(Forth.TerminalHeight);
           }));

        private static readonly Lazy<DictionaryEntry> SLASHF = new Lazy<DictionaryEntry>(() => new DictionaryEntry("/F", 0x00,
           delegate (DictionaryEntry e)
           {
               // Pushes 8, the size of a double in bytes.
               Forth.PUSH_P_STACK(8);
           }));

        private static readonly Lazy<DictionaryEntry> FDEPTH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FDEPTH", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK(Forth.FPARAM_STACK.Count);
           }));

        private static readonly Lazy<DictionaryEntry> FCLEAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FCLEAR", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.FPARAM_STACK.Clear();
           }));

        private static readonly Lazy<DictionaryEntry> FLOAT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FLOAT", 0x00,
           delegate (DictionaryEntry e)
           {
               // Moves one single cell from the data stack to the float stack.
               Forth.PUSH_F_STACK(Forth.POP_P_STACK());
           }));

        private static readonly Lazy<DictionaryEntry> FIX = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FIX", 0x00,
           delegate (DictionaryEntry e)
           {
               // Math.Round uses round-half-to-even by default, so 2.5 gives 2 and 3.5 gives 4.
               // INT below floors instead, so -1.5 gives -2.
               Forth.PUSH_P_STACK((int)Math.Round(Forth.POP_F_STACK()));
           }));

        private static readonly Lazy<DictionaryEntry> INT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("INT", 0x00,
           delegate (DictionaryEntry e)
           {
               Forth.PUSH_P_STACK((int)Math.Floor(Forth.POP_F_STACK()));
           }));

        private static readonly Lazy<DictionaryEntry> FPDOT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F.", 0x00,
           delegate (DictionaryEntry e)
           {
               // Uses the fixed-point "F" format, whose number of decimals comes from the current
               // culture, and appends a space.
               Forth.DoOutput($"{Forth.POP_F_STACK().ToString("F")} ", false);
           }));

        private static readonly Lazy<DictionaryEntry> FPPLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F+", 0x00,
           delegate (DictionaryEntry e)
           {
               // n2 is the top float and n1 the one below it, so F-, F/ and F** below compute
               // deeper operator top. Dividing by zero yields an infinity or NaN instead of
               // throwing, as double arithmetic does.
               var n2 = Forth.POP_F_STACK();
               var n1 = Forth.POP_F_STACK();
               Forth.PUSH_F_STACK(n1 + n2);
           }));

        private static readonly Lazy<DictionaryEntry> FPMINUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F-", 0x00,
           delegate (DictionaryEntry e)
           {
               var n2 = Forth.POP_F_STACK();
               var n1 = Forth.POP_F_STACK();
               Forth.PUSH_F_STACK(n1 - n2);
           }));

        private static readonly Lazy<DictionaryEntry> FPMUL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F*", 0x00,
           delegate (DictionaryEntry e)
           {
               var n2 = Forth.POP_F_STACK();
               var n1 = Forth.POP_F_STACK();
               Forth.PUSH_F_STACK(n1 * n2);
           }));

        private static readonly Lazy<DictionaryEntry> FPDIV = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F/", 0x00,
           delegate (DictionaryEntry e)
           {
               var n2 = Forth.POP_F_STACK();
               var n1 = Forth.POP_F_STACK();
               Forth.PUSH_F_STACK(n1 / n2);
           }));

        private static readonly Lazy<DictionaryEntry> FPPOWER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("F**", 0x00,
           delegate (DictionaryEntry e)
           {
               // Raises the deeper value to the power of the top one, so 2 and 10 give 1024.
               var n2 = Forth.POP_F_STACK();
               var n1 = Forth.POP_F_STACK();
               Forth.PUSH_F_STACK(Math.Pow(n1, n2));
           }));

        #region Basic stack procedures

        private static readonly Lazy<DictionaryEntry> DROP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DROP", 0x00,
           delegate (DictionaryEntry e)
           {
               int u = Forth.POP_P_STACK();
               Forth.NEXT();
           })); // removes top number in the stack

        private static readonly Lazy<DictionaryEntry> SWAP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SWAP", 0x00,
           delegate (DictionaryEntry e)
           {
               int u1 = Forth.POP_P_STACK();
               int u2 = Forth.POP_P_STACK();
               Forth.PARAM_STACK.Push(u1);
               Forth.PARAM_STACK.Push(u2);
               Forth.NEXT();
           })); // swaps the two highest items at the top of the stack

        private static readonly Lazy<DictionaryEntry> DUP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DUP", 0x00,
           delegate (DictionaryEntry e)
           {
               // Peek copies the top without removing it, so at least one item must be on the
               // stack.
               int t = Forth.PARAM_STACK.Peek();
               Forth.PARAM_STACK.Push(t);
               Forth.NEXT();
           })); // duplicate (copies) the value on top of the stack

        private static readonly Lazy<DictionaryEntry> OVER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("OVER", 0x00,
           delegate (DictionaryEntry e)
           {
               // ( a b -- a b a ): b is popped so that Peek can read a, then b goes back with a
               // copied on top.
               int u = Forth.POP_P_STACK();
               var t = Forth.PARAM_STACK.Peek();
               Forth.PARAM_STACK.Push(u);
               Forth.PARAM_STACK.Push(t);
               Forth.NEXT();
           })); // copies the second value of the stack onto the top of the stack

        private static readonly Lazy<DictionaryEntry> ROT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ROT", 0x00,
           delegate (DictionaryEntry e)
           {
               // ( a b c -- b c a ): the deepest of the three moves to the top, the reverse of
               // -ROT.
               int c = Forth.POP_P_STACK();
               int b = Forth.POP_P_STACK();
               int a = Forth.POP_P_STACK();
               Forth.PARAM_STACK.Push(b);
               Forth.PARAM_STACK.Push(c);
               Forth.PARAM_STACK.Push(a);
               Forth.NEXT();
           })); // rotates the top three values of the stack.

        private static readonly Lazy<DictionaryEntry> TWODROP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2DROP", 0x00,
           delegate (DictionaryEntry e)
           {
               int u1 = Forth.POP_P_STACK();
               int u2 = Forth.POP_P_STACK();
               Forth.NEXT();
           })); // a DROP that works on twin cell numbers, which is equivalent to DROP, DROP

        private static readonly Lazy<DictionaryEntry> TWODUP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2DUP", 0x00,
           delegate (DictionaryEntry e)
           {
               // ( a b -- a b a b ): both values are popped and pushed back twice in the same
               // order.
               int u1 = Forth.POP_P_STACK();
               int u2 = Forth.POP_P_STACK();
               Forth.PARAM_STACK.Push(u2);
               Forth.PARAM_STACK.Push(u1);
               Forth.PARAM_STACK.Push(u2);
               Forth.PARAM_STACK.Push(u1);
               Forth.NEXT();
           })); // DUPlicates the two top cells, which is equivalent to OVER, OVER

        private static readonly Lazy<DictionaryEntry> TWOSWAP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2SWAP", 0x00,
           delegate (DictionaryEntry e)
           {
               // ( 1 2 3 4 -- 3 4 1 2 ): u4 is the top value and u1 the deepest of the four.
               int u4 = Forth.POP_P_STACK();
               int u3 = Forth.POP_P_STACK();
               int u2 = Forth.POP_P_STACK();
               int u1 = Forth.POP_P_STACK();
               Forth.PARAM_STACK.Push(u3);
               Forth.PARAM_STACK.Push(u4);
               Forth.PARAM_STACK.Push(u1);
               Forth.PARAM_STACK.Push(u2);
               Forth.NEXT();
           })); // swaps the top two cell pairs, which is equivalent to ROT >R ROT R>

        private static readonly Lazy<DictionaryEntry> QDUP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("?DUP", 0x00,
           delegate (DictionaryEntry e)
           {
               // A zero is left single, so the stack depth afterwards depends on the value.
               int t = Forth.PARAM_STACK.Peek();
               if (t != 0)
               {
                   Forth.PARAM_STACK.Push(t);
               }

               Forth.NEXT();
           })); // DUP if the top of the stack is not zero

        #endregion Basic stack procedures

        #region Math procedures with a single number on the stack

        private static readonly Lazy<DictionaryEntry> INCR = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("1+", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u + 1);
                Forth.NEXT();
            }));  // add one to the top element of the stack

        private static readonly Lazy<DictionaryEntry> DECR = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("1-", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u - 1);
                Forth.NEXT();
            })); // subtract one from the number at the top of the stack

        #endregion Math procedures with a single number on the stack

        #region Math procedures with a two numbers on the stack

        private static readonly Lazy<DictionaryEntry> ADD = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("+", 0x00, delegate (DictionaryEntry e)
            {
                // int arithmetic wraps on overflow in the default unchecked context: 2147483647 1
                // + gives -2147483648. u2 is the top value in each of these words, so -, < and >
                // compute deeper operator top.
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u1 + u2);
                Forth.NEXT();
            })); // adds the two numbers at the top of the stack and pushes the result

        private static readonly Lazy<DictionaryEntry> SUB = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("-", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u1 - u2);
                Forth.NEXT();
            })); // subtracts the two numbers at the top of the stack and pushes the result

        private static readonly Lazy<DictionaryEntry> MUL = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("*", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u1 * u2);
                Forth.NEXT();
            })); // multiplies the two numbers at the top of the stack and pushes the result

        private static readonly Lazy<DictionaryEntry> DIVMOD = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("/MOD", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();
                int rem = 0;
                // Math.DivRem truncates toward zero, and the remainder takes the dividend's sign:
                // -7 2 /MOD pushes -1 and then -3. A zero divisor throws DivideByZeroException.
                int quot = Math.DivRem(u1, u2, out rem);
                Forth.PARAM_STACK.Push(rem);
                Forth.PARAM_STACK.Push(quot);
                Forth.NEXT();
            })); // divides the two numbers at the top of the stack and pushes the quotient and remainder

        private static readonly Lazy<DictionaryEntry> EQU = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("=", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();

                // bool = bool; 0 = false; !0 = true
                Forth.PARAM_STACK.Push(u1 == u2 ? -1 : 0);
                Forth.NEXT();
            })); // checks the top two numbers in the stack are equal

        private static readonly Lazy<DictionaryEntry> LT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("<", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();

                // bool = bool; 0 = false; !0 = true
                Forth.PARAM_STACK.Push(u1 < u2 ? -1 : 0);
                Forth.NEXT();
            })); // checks the second number in the stack is less than the number at the top of the stack

        private static readonly Lazy<DictionaryEntry> GT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry(">", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();

                // bool = bool; 0 = false; !0 = true
                Forth.PARAM_STACK.Push(u1 > u2 ? -1 : 0);
                Forth.NEXT();
            })); // checks the second number in the stack is greater than the number at the top of the stack

        #endregion Math procedures with a two numbers on the stack

        #region Boolean operators

        private static readonly Lazy<DictionaryEntry> ZEQU = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("0=", 0x00, delegate (DictionaryEntry e)
           {
               int u = Forth.POP_P_STACK();

               // bool = bool; 0 = false; !0 = true
               Forth.PARAM_STACK.Push(u == 0 ? -1 : 0);
               Forth.NEXT();
           })); // checks if the number at the top of the stack is 0 (which is an inverted logical NOT operation)

        private static readonly Lazy<DictionaryEntry> ZLT = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("0<", 0x00, delegate (DictionaryEntry e)
           {
               int u = Forth.POP_P_STACK();

               // bool = bool; 0 = false; !0 = true
               Forth.PARAM_STACK.Push(u < 0 ? -1 : 0);
               Forth.NEXT();
           })); // checks if the top of the stack is less than zero

        private static readonly Lazy<DictionaryEntry> AND = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("AND", 0x00, delegate (DictionaryEntry e)
           {
               int u2 = Forth.POP_P_STACK();
               int u1 = Forth.POP_P_STACK();
               Forth.PARAM_STACK.Push(u1 & u2);
               Forth.NEXT();
           })); // a bitwise AND on the top two values of the stack

        private static readonly Lazy<DictionaryEntry> OR = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("OR", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u1 | u2);
                Forth.NEXT();
            })); // a bitwise OR on the top two values of the stack

        private static readonly Lazy<DictionaryEntry> XOR = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("XOR", 0x00, delegate (DictionaryEntry e)
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u1 ^ u2);
                Forth.NEXT();
            })); // a bitwise XOR on the top two values of the stack

        private static readonly Lazy<DictionaryEntry> INVERT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("INVERT", 0x00, delegate (DictionaryEntry e)
            {
                int u1 = Forth.POP_P_STACK();
                // x ^ -1 flips every bit, the same as ~x: 0 becomes -1 and 5 becomes -6.
                Forth.PARAM_STACK.Push(u1 ^ -1);
                Forth.NEXT();
            })); // This calculates the bitwise-not operation which reverses all the bits.

        #endregion Boolean operators

        #region Memory procedures

        /// <summary>
        /// Token only. Semicolon appends it to end a threaded definition, and (SEE) hides it when
        /// it is the last cell.
        /// </summary>
        internal static readonly Lazy<DictionaryEntry> EXIT = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("EXIT", 0x00,
                  delegate (DictionaryEntry e)
                  {
                      // This word is an internal word
                      // `EXIT' is the name of the codeword at the end of any list of compiled codewords
                  }));

        private static readonly Lazy<DictionaryEntry> STORE = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("!", 0x00, delegate (DictionaryEntry e)
            {
                // Pops the address first (top) and then the value. A definition cell takes the
                // full int, a STRING_BUFFER slot keeps only the low 16 bits through the char cast,
                // and MEM_RSP and MEM_PRM addresses only print a message.
                int u = Forth.POP_P_STACK();
                int x = Forth.POP_P_STACK();
                switch (Forth.A2M(u))
                {
                    case Forth.MEM_DEF:
                        Forth.Dictionary[Forth.A2I(u)].Definition[Forth.A2D(u)] = x;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.STRING_BUFFER[Forth.A2A(u)] = (char)x;
                        break;
                }

                Forth.NEXT();
            }));

        private static readonly Lazy<DictionaryEntry> FETCH = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("@", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                // r stays 0 for MEM_RSP and MEM_PRM, so those addresses push 0 after their
                // message. A STRING_BUFFER address pushes the char code.
                int r = 0;
                switch (Forth.A2M(u))
                {
                    case Forth.MEM_DEF:
                        r = Forth.Dictionary[Forth.A2I(u)].Definition[Forth.A2D(u)];
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        r = Forth.STRING_BUFFER[Forth.A2A(u)];
                        break;
                }

                Forth.PARAM_STACK.Push(r);
                Forth.NEXT();
            }));

        private static readonly Lazy<DictionaryEntry> ADDSTORE = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("+!", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                int x = Forth.POP_P_STACK();
                switch (Forth.A2M(u))
                {
                    case Forth.MEM_DEF:
                        // Adds in place; for STRING_BUFFER the sum is char arithmetic and wraps at
                        // 16 bits.
                        Forth.Dictionary[Forth.A2I(u)].Definition[Forth.A2D(u)] += x;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.STRING_BUFFER[Forth.A2A(u)] += (char)x;
                        break;
                }

                Forth.NEXT();
            }));

        /// <summary>
        /// Same variable layout as DP; cell 6 starts as Forth.STATE at the moment this Lazy is
        /// evaluated.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> STATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("STATE", 0x00, new Int32[]
           { Forth.Locate("DOCOL")
           , Forth.Locate("LIT")
           , (((Forth.Dictionary.IndexOf(Forth.Dictionary.Last())+1)<<16)+24)
           , Forth.Locate("BRANCH")
           , 12
           , Forth.Locate("LIT")
           , Forth.STATE
           , Forth.Locate("EXIT")
           }));

        private static readonly Lazy<DictionaryEntry> DOT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry(".", 0x00, delegate (DictionaryEntry e)
            {
                // Checks for an empty stack itself and prints an error line instead of popping. It
                // prints only when DecimalToBase reports success, followed by one space, and it
                // calls no NEXT.
                if (Forth.PARAM_STACK.Count > 0)
                {
                    if (Forth.DecimalToBase(Forth.POP_P_STACK(), Forth.BASE, out string tmp))
                    {
                        Forth.DoOutput("{0} ", tmp);
                    }
                }
                else
                {
                    Forth.DoOutput(Forth.ErrorMarker + "Cannot Pop from Empty Parameter Stack.", true);
                }
            })); // pops the top of the stack and prints it. (It does output +1 character on it's right. Which looks misalligned)

        /// <summary>
        /// Same variable layout as DP; cell 6 starts as Forth.BASE at construction.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> BASE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("BASE", 0x00, new Int32[]
          { Forth.Locate("DOCOL")
          , Forth.Locate("LIT")
          , (((Forth.Dictionary.IndexOf(Forth.Dictionary.Last())+1)<<16)+24)
          , Forth.Locate("BRANCH")
          , 12
          , Forth.Locate("LIT")
          , Forth.BASE
          , Forth.Locate("EXIT")
          }));

        private static readonly Lazy<DictionaryEntry> TOR = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry(">R", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                Forth.PUSH_R_STACK(u);
                Forth.NEXT();
            }));

        private static readonly Lazy<DictionaryEntry> FROMR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("R>", 0x00,
           delegate (DictionaryEntry e)
           {
               var u = Forth.POP_R_STACK();
               Forth.PARAM_STACK.Push(u);
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> RSTORE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("R@", 0x00, delegate (DictionaryEntry e)
        {
            // Copies the return stack top by popping it and pushing it back, so the return stack
            // is left as it was.
            int u = Forth.POP_R_STACK();
            Forth.PUSH_R_STACK(u);
            Forth.PUSH_P_STACK(u);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> KEY = new Lazy<DictionaryEntry>(() => new DictionaryEntry("KEY", 0x00,
                  delegate (DictionaryEntry e)
                  {
                      // Polls DoInputChar until it returns a character other than NUL, then pushes
                      // that character's code. NUL counts as nothing read.
                      char res = '\0';
                      do
                      {
                          res = Forth.DoInputChar(true);
                          if (res != '\0')
                          {
                              Forth.PARAM_STACK.Push(res);
                          }
                      }
                      while (res == '\0');

                      Forth.NEXT();
                  })); // reads the next character pressed on the keyboard and pushes the representing value onto the stack

        private static readonly Lazy<DictionaryEntry> EMIT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EMIT", 0x00, delegate (DictionaryEntry e)
        {
            // The char cast keeps only the low 16 bits of the cell.
            int u = Forth.POP_P_STACK();
            Forth.DoOutput($"{((char)u).ToString()}", false);
            Forth.NEXT();
        }));

        /// <summary>
        /// Reads the next whitespace-delimited token, appends it to the end of STRING_BUFFER, and
        /// pushes its start index tagged with MEM_WRD and then its length. The buffer only grows
        /// here; QUIT and ABEND clear it.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> WORD = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("WORD", 0x00,
                  delegate (DictionaryEntry e)
                  {
                      int start = Forth.STRING_BUFFER.Count;

                      char ch = Forth.DoInputChar(true);

                      // Leading whitespace and NUL characters are skipped before the token starts.
                      while (char.IsWhiteSpace(ch) == true || ch == '\0' || ch == '\t' || ch == '\r' || ch == '\n')
                      {
                          ch = Forth.DoInputChar(true);
                      }

                      // Skip comments demarcated by '\' up to the end of the line.
                      do
                      {
                          // A backslash at the start of a token begins a comment that runs to the
                          // end of the line. The loop repeats, so consecutive comment lines are
                          // all skipped. If input runs out while skipping whitespace after a
                          // comment, ch becomes NUL and the token is empty. A backslash inside a
                          // token is kept as a character.
                          if (ch == '\\')
                          {
                              while (ch != '\n')
                              {
                                  ch = Forth.DoInputChar(true);
                              }

                              ch = Forth.DoInputChar(true);

                              // Strip leading whitespace.
                              while (char.IsWhiteSpace(ch) == true || ch == '\0' || ch == '\t' || ch == '\r' || ch == '\n')
                              {
                                  if (Forth.DoInputAvailable() == false)
                                  {
                                      ch = '\0';
                                      break;
                                  }
                                  else
                                  {
                                      ch = Forth.DoInputChar(true);
                                  }
                              }
                          }
                      }
                      while (ch == '\\');

                      // Collect characters to fill the rest of the
                      // word buffer up up to the next whitespace.
                      while (Forth.DoInputAvailable() == true)
                      {
                          // The delimiter that ends the token is read and dropped, so S" and
                          // ABORT" begin their text right after the single space that ended their
                          // own name. The loop checks DoInputAvailable before storing each
                          // character, and the newline that the loaders and EVALUATE append gives
                          // the last token the whitespace that ends it.
                          if ((char.IsWhiteSpace(ch) == true) || (ch == '\0'))
                          {
                              break;
                          }

                          Forth.STRING_BUFFER.Add(ch);
                          ch = Forth.DoInputChar(true);
                      }

                      // OR-ing MEM_WRD tags the buffer index as STRING_BUFFER memory, which the
                      // A2M switches in @, C@ and TYPE route to STRING_BUFFER. Readers that call
                      // FetchWord mask the address with MTM first.
                      Forth.PARAM_STACK.Push(start | Forth.MEM_WRD);
                      Forth.PARAM_STACK.Push(Forth.STRING_BUFFER.Count - start);
                      Forth.NEXT();
                  }));

        private static readonly Lazy<DictionaryEntry> FIND = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FIND", 0x00,
                  delegate (DictionaryEntry e)
                  {
                      // A nonempty name is looked up with Locate, giving its entry address or -1,
                      // while an empty name gives 0. FORGET, SYNTAX, SET and (SEE) test for -1.
                      int u = Forth.POP_P_STACK();
                      int a = Forth.POP_P_STACK() & Forth.MTM;
                      if (u > 0)
                      {
                          Forth.PARAM_STACK.Push(Forth.Locate(Forth.FetchWord(a, u)));
                      }
                      else
                      {
                          Forth.PARAM_STACK.Push(0);
                      }

                      Forth.NEXT();
                  }));

        /// <summary>
        /// Itself immediate, so inside a colon definition it acts at once on LATEST, the entry
        /// being compiled. It toggles F_IMMED, so using it twice clears the flag again.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> IMMEDIATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("IMMEDIATE", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
        {
            int i = Forth.LATEST;
            int ndx = Forth.A2I(i);
            Forth.Dictionary[ndx].ToggleImmed();
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> CREATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CREATE", 0x00, delegate (DictionaryEntry e)
        {
            // WORD leaves the name's address and length, which (CREATE) consumes, so CREATE has no
            // net effect on the data stack.
            WORD.Value.Invoke();
            PAREN_CREATE.Value.Invoke();
        }));

        private static readonly Lazy<DictionaryEntry> COMMA = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry(",", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                // Appends to the last list entry, then recomputes DP from LATEST's cell count;
                // after any CREATE these are the same entry.
                Forth.Dictionary.Last().Definition.Add(u);
                Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
            }));

        private static readonly Lazy<DictionaryEntry> LBRAC = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("[", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
            {
                Forth.STATE = Forth.IMMEDIATE_MODE;
                Forth.NEXT();
            })); // IMMEDIATE - switches to interpret mode

        /// <summary>
        /// Not immediate, so a ] met while compiling is compiled like any other word instead of
        /// being run.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> RBRAC = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("]", 0x00, delegate (DictionaryEntry e)
            {
                Forth.STATE = Forth.COMPILE_MODE;
                Forth.NEXT();
            })); // switches to compile mode

        /// <summary>
        /// Immediate. While compiling it appends LIT and FIND's result to the newest entry, so that
        /// entry pushes the address when it runs. When interpreting it leaves FIND's result on the
        /// stack unchanged.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> BRACKET_TICK = new Lazy<DictionaryEntry>(() => new DictionaryEntry("[']", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
        {
            WORD.Value.Invoke();
            FIND.Value.Invoke();
            switch (Forth.STATE)
            {
                case Forth.COMPILE_MODE:
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                    Forth.Dictionary.Last().Definition.Add(Forth.POP_P_STACK());
                    break;
                case Forth.IMMEDIATE_MODE:
                    Forth.PARAM_STACK.Push(Forth.PARAM_STACK.Pop());
                    break;
            }

            Forth.NEXT();
        }));

        /// <summary>
        /// Threaded code for CREATE, then LIT DOCOL to compile the DOCOL token as the new entry's
        /// first cell, then LATEST @ HIDDEN to toggle F_HIDDEN on the entry the LATEST cell names,
        /// then ] to switch to compile mode.
        /// </summary>
        [Depends("LATEST")]
        private static readonly Lazy<DictionaryEntry> COLON = new Lazy<DictionaryEntry>(() => new DictionaryEntry(":", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("CREATE")
        , Forth.Locate("LIT")
        , Forth.Locate("DOCOL")
        , Forth.Locate(",")
        , Forth.Locate("LATEST")
        , Forth.Locate("@")
        , Forth.Locate("HIDDEN")
        , Forth.Locate("]")
        , Forth.Locate("EXIT")
        }));

        /// <summary>
        /// Immediate, so INTERPRET runs it while compiling. It appends EXIT, toggles the hidden
        /// flag through LATEST @ HIDDEN, and returns to interpret mode with [.
        /// </summary>
        [Depends("LATEST")]
        private static readonly Lazy<DictionaryEntry> SEMICOLON = new Lazy<DictionaryEntry>(() => new DictionaryEntry(";", DictionaryEntry.F_IMMED, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , Forth.Locate("EXIT")
        , Forth.Locate(",")
        , Forth.Locate("LATEST")
        , Forth.Locate("@")
        , Forth.Locate("HIDDEN")
        , Forth.Locate("[")
        , Forth.Locate("EXIT")
        }));

        private static readonly Lazy<DictionaryEntry> TYPE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TYPE", 0x00, delegate (DictionaryEntry e)
        {
            // Prints u characters starting at an address, one byte per step in definition memory
            // and one char per step in STRING_BUFFER. Addresses from WORD, PARSE, #> and S" can
            // therefore be printed directly.
            var u1 = Forth.POP_P_STACK();
            var A1 = Forth.POP_P_STACK();
            var c1 = new Int32ByteUnion(0);

            for (int i = 0; i < u1; i++)
            {
                int a2 = A1 + i;
                switch (Forth.A2M(a2))
                {
                    case Forth.MEM_DEF:
                        c1.iVal = Forth.Dictionary[Forth.A2I(a2)].Definition[Forth.A2D(a2)];
                        Forth.DoOutput("{0}", (char)c1[a2 % 4]);
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.DoOutput("{0}", Forth.STRING_BUFFER[Forth.A2A(a2)]);
                        break;
                }
            }

            Forth.NEXT();
        }));

        internal static readonly Lazy<DictionaryEntry> QUIT = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("QUIT", 0x00, delegate (DictionaryEntry e)
                  {
                      // Initialise the return stack.
                      Forth.RETURN_STACK.Clear();
                      // Top-level loop. It clears the return and parameter stacks and
                      // STRING_BUFFER, restarts the ELAPSED clock, shows the banner, and calls
                      // INTERPRET until BYE sets Shutdown.
                      Forth.PARAM_STACK.Clear();
                      Forth.STRING_BUFFER.Clear();

                      Forth.START_TICKS = DateTime.Now.Ticks;

                      WELCOME.Value.Invoke();
                      while (Forth.Shutdown == false)
                      {
                          try
                          {
                              INTERPRET.Value.Invoke();
                          }
                          catch (AbortException x)
                          {
                              // ABORT and ABORT" end here. The message is shown only when it is
                              // nonempty, so a plain ABORT is silent, and InitForth resets the
                              // engine before the loop continues.
                              System.Diagnostics.Debug.Print("ABORT: {0}", x.Message);
                              if (string.IsNullOrEmpty(x.Message) == false)
                              {
                                  Forth.DoOutput($"{Forth.ErrorMarker}[{x.Code}] - '{x.Message}' ", false);
                              }

                              Forth.InitForth();
                          }
                          catch (Exception x)
                          {
                              // Any other exception, such as the DivideByZeroException from /MOD,
                              // is reported with its message and the first line of its stack
                              // trace. The engine is then reset and the banner shown again.
                              Forth.DoOutput(Forth.ErrorMarker + ".NET Exception - " + x.Message, true);
                              Forth.DoOutput(Forth.ErrorMarker + "                 " + x.Source + " " + x.StackTrace.Split('\n')[0].Trim(), true);
                              Forth.InitForth();
                              WELCOME.Value.Invoke();
                          }
                      }

                      Forth.DoOutput("SharpForth is shutting down.", true);
                  }));

        private static readonly Lazy<DictionaryEntry> CHAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CHAR", 0x00, delegate (DictionaryEntry e)
        {
            WORD.Value.Invoke();
            int u = Forth.POP_P_STACK();
            int a = Forth.POP_P_STACK();
            var s = Forth.FetchWord(a, u, true);
            // Pushes the code of the token's first character; First throws
            // InvalidOperationException when the token is empty.
            char c = s.First();
            Forth.PARAM_STACK.Push(c);
            Forth.NEXT();
        }));

        /// <summary>
        /// Immediate. While compiling it appends LITSTRING, a length cell and the text packed four
        /// characters per int. When interpreting it stores the text in a new hidden {noname} entry
        /// and pushes that text's address and length. The text runs up to the next double quote,
        /// which is consumed and not stored.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> DEFINE_STRING = new Lazy<DictionaryEntry>(() => new DictionaryEntry("S\"", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
        {
            switch (Forth.STATE)
            {
                case Forth.COMPILE_MODE:
                    Forth.Dictionary[Forth.Dictionary.Count - 1].Definition.Add(Forth.Locate("LITSTRING"));
                    // t remembers the placeholder cell, so the length can be written once the text
                    // has been counted.
                    int t = Forth.Dictionary.Last().Definition.Count;
                    Forth.Dictionary.Last().Definition.Add(0);
                    char c = '\0';
                    var b2 = new Int32ByteUnion(0);
                    int j = 0;
                    do
                    {
                        c = Forth.DoInputChar(true);
                        if (c != '\"')
                        {
                            // Each character fills byte j % 4 of the work cell, and on the fourth
                            // byte the cell is appended and cleared. Example "hello": h, e, l, l
                            // fill one cell, o goes into a second cell appended after the loop,
                            // and the length cell becomes 5.
                            b2[j % 4] = (byte)c;
                            if ((j % 4) == 3)
                            {
                                Forth.Dictionary.Last().Definition.Add(b2.iVal);
                                b2.iVal = 0;
                            }

                            j++;
                        }
                    }
                    while (c != '\"');

                    // A partly filled cell is appended only if characters remain, so an empty
                    // string adds no data cell.
                    if ((j % 4) != 0)
                    {
                        Forth.Dictionary.Last().Definition.Add(b2.iVal);
                        b2.iVal = 0;
                    }

                    Forth.Dictionary.Last().Definition[t] = j;
                    break;
                case Forth.IMMEDIATE_MODE:
                    // Interpret-mode text lives in its own hidden entry laid out as DOCOL EXIT
                    // DATA-MARKER followed by the packed text. The first text byte is therefore at
                    // byte offset 12, cell 3, of that entry.
                    Forth.Dictionary.Add(new DictionaryEntry("{noname}", DictionaryEntry.F_HIDDEN));

                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("DATA-MARKER"));

                    int i1 = Forth.Dictionary.Count - 1;
                    int address = Forth.I2A(Forth.Dictionary.Count - 1) + 12;
                    int u1 = Forth.STRING_BUFFER.Count;

                    char c1;
                    var b1 = new Int32ByteUnion(0);
                    int i2 = 0;
                    do
                    {
                        c1 = Forth.DoInputChar(true);
                        if (c1 != '\"')
                        {
                            b1[i2 % 4] = (byte)c1;
                            if ((i2 % 4) == 3)
                            {
                                Forth.Dictionary.Last().Definition.Add(b1.iVal);
                                b1.iVal = 0;
                            }

                            i2++;
                        }
                    }
                    while (c1 != '\"');

                    if ((i2 % 4) != 0)
                    {
                        Forth.Dictionary.Last().Definition.Add(b1.iVal);
                        b1.iVal = 0;
                    }

                    // The new entry becomes LATEST, and DP is set just past its last cell, so a
                    // following , or C, extends this string entry.
                    Forth.LATEST = Forth.I2A(i1);
                    Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
                    Forth.PUSH_P_STACK(address);
                    Forth.PUSH_P_STACK(i2);
                    break;
            }

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> DEPTH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DEPTH", 0x00, delegate (DictionaryEntry e)
        {
            // Pushes the count taken before the push, so an empty stack gives 0.
            Forth.PARAM_STACK.Push(Forth.PARAM_STACK.Count);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> CONSTANT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CONSTANT", 0x00, delegate (DictionaryEntry e)
        {
            // The value is popped after CREATE has read the name, so it must be on the stack
            // before the name: 7 CONSTANT SEVEN compiles DOCOL LIT 7 EXIT.
            CREATE.Value.Invoke();
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
            Forth.Dictionary.Last().Definition.Add(Forth.POP_P_STACK());
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> VARIABLE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("VARIABLE", 0x00, delegate (DictionaryEntry e)
        {
            // Layout DOCOL LIT addr EXIT DATA-MARKER 0. addr is (index << 16) + 20, byte offset 20
            // of this entry, which is cell 5, the zero data cell, so running the word pushes the
            // address of its own storage.
            CREATE.Value.Invoke();

            Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
            Forth.Dictionary.Last().Definition.Add((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) << 16) + 20);
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("DATA-MARKER"));
            Forth.Dictionary.Last().Definition.Add(0);

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> ALLOT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ALLOT", 0x00, delegate (DictionaryEntry e)
        {
            // Pops a byte count and appends zero cells for it, rounded up to whole four-byte
            // cells. If the newest entry is still empty, as right after CREATE, it first gets the
            // VARIABLE header, so the entry pushes the address of the first allotted cell.
            int cells = Forth.POP_P_STACK();
            if (Forth.Dictionary.Last().Definition.Count == 0)
            {
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                Forth.Dictionary.Last().Definition.Add((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) << 16) + 20);
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("DATA-MARKER"));
            }

            // (n + 3) & -4 rounds up to a multiple of 4, and >> 2 turns bytes into cells: 10 gives
            // 13, then 12, then 3 cells. 0 gives 0 cells, and a negative count ends at or below 0
            // and adds nothing.
            cells += 3;
            cells &= -4;
            cells >>= 2;

            for (int i = 0; i < cells; i++)
            {
                Forth.Dictionary.Last().Definition.Add(0);
            }

            // DP is recomputed from LATEST's cell count, so it points just past the last allotted
            // cell.
            Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
        }));

        internal static readonly Lazy<DictionaryEntry> PAREN_PLUS_LOOP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(+LOOP)", 0x00, delegate (DictionaryEntry e)
        {
        }));

        private static readonly Lazy<DictionaryEntry> I = new Lazy<DictionaryEntry>(() => new DictionaryEntry("I", 0x00, delegate (DictionaryEntry e)
        {
            // Copies the return stack top, the loop index that (DO) leaves there, to the data
            // stack and puts it back on the return stack.
            int i = Forth.POP_R_STACK();
            Forth.PUSH_P_STACK(i);
            Forth.PUSH_R_STACK(i);
        }));

        private static readonly Lazy<DictionaryEntry> J = new Lazy<DictionaryEntry>(() => new DictionaryEntry("J", 0x00, delegate (DictionaryEntry e)
        {
            // Reads the third return stack item. With two nested (DO) frames, the return stack
            // holds outer limit, outer index, inner limit, inner index, so i1 is the inner index,
            // i2 the inner limit and i3 the outer index; all three go back in their original
            // order.
            int i1 = Forth.POP_R_STACK();
            int i2 = Forth.POP_R_STACK();
            int i3 = Forth.POP_R_STACK();
            Forth.PUSH_P_STACK(i3);
            Forth.PUSH_R_STACK(i3);
            Forth.PUSH_R_STACK(i2);
            Forth.PUSH_R_STACK(i1);
        }));

        private static readonly Lazy<DictionaryEntry> UNLOOP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("UNLOOP", 0x00, delegate (DictionaryEntry e)
        {
            // Drops the two cells that one (DO) puts on the return stack.
            Forth.POP_R_STACK();
            Forth.POP_R_STACK();
        }));

        private static readonly Lazy<DictionaryEntry> STOREBYTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C!", 0x00, delegate (DictionaryEntry e)
        {
            // Pops the address first and then the value, and stores the value's low byte. In
            // definition memory only byte i % 4 of the cell changes.
            int i = Forth.POP_P_STACK();
            int j = Forth.POP_P_STACK();
            switch (Forth.A2M(i))
            {
                case Forth.MEM_DEF:
                    var tmp = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(i)].Definition[Forth.A2D(i)]);
                    tmp[i % 4] = (byte)j;
                    Forth.Dictionary[Forth.A2I(i)].Definition[Forth.A2D(i)] = tmp.iVal;
                    break;
                case Forth.MEM_RSP:
                    Forth.DoOutput("MemoryType 1 Not Implemented", false);
                    break;
                case Forth.MEM_PRM:
                    Forth.DoOutput("MemoryType 2 Not Implemented", false);
                    break;
                case Forth.MEM_WRD:
                    Forth.STRING_BUFFER[Forth.A2A(i)] = (char)j;
                    break;
            }

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> FETCHBYTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C@", 0x00, delegate (DictionaryEntry e)
        {
            int u = Forth.POP_P_STACK();
            switch (Forth.A2M(u))
            {
                case Forth.MEM_DEF:
                    // A definition address yields one byte from 0 to 255, while a STRING_BUFFER
                    // address yields the whole char code.
                    Forth.PUSH_P_STACK(new Int32ByteUnion(Forth.Dictionary[Forth.A2I(u)].Definition[Forth.A2D(u)])[u % 4]);
                    break;
                case Forth.MEM_RSP:
                    Forth.DoOutput("MemoryType 1 Not Implemented", false);
                    break;
                case Forth.MEM_PRM:
                    Forth.DoOutput("MemoryType 2 Not Implemented", false);
                    break;
                case Forth.MEM_WRD:
                    Forth.PUSH_P_STACK(Forth.STRING_BUFFER[Forth.A2A(u)]);
                    break;
            }

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> CCOMMA = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C,", 0x00, delegate (DictionaryEntry e)
        {
            // Writes one byte at DP and then advances DP by one byte. When DP's cell offset equals
            // the entry's cell count, which means DP is just past the last cell, a zero cell is
            // appended first, so four C, calls share one new cell.
            if (Forth.Dictionary[Forth.A2I(Forth.DP)].Definition.Count == Forth.A2D(Forth.DP))
            {
                Forth.Dictionary[Forth.A2I(Forth.DP)].Definition.Add(0);
            }

            Int32ByteUnion tmp = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(Forth.DP)].Definition[Forth.A2D(Forth.DP)]);
            tmp[Forth.DP % 4] = (byte)Forth.POP_P_STACK();
            Forth.Dictionary[Forth.A2I(Forth.DP)].Definition[Forth.A2D(Forth.DP)] = tmp.iVal;
            Forth.DP++;

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> FILL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FILL", 0x00, delegate (DictionaryEntry e)
        {
            // ( addr u char ): writes the low byte of char into u consecutive bytes; u of 0 or
            // less writes nothing.
            int c = Forth.POP_P_STACK();
            int u = Forth.POP_P_STACK();
            int x = Forth.POP_P_STACK();
            for (int i = 0; i < u; i++)
            {
                switch (Forth.A2M(x))
                {
                    case Forth.MEM_DEF:
                        var tmp = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(x)].Definition[Forth.A2D(x)]);
                        tmp[x % 4] = (byte)c;
                        Forth.Dictionary[Forth.A2I(x)].Definition[Forth.A2D(x)] = tmp.iVal;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.STRING_BUFFER[Forth.A2A(x)] = (char)c;
                        break;
                }

                x++;
            }

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> COUNT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("COUNT", 0x00, delegate (DictionaryEntry e)
        {
            // Reads the length byte at a and pushes a + 1 and that byte, giving the address and
            // length of a counted string's text. For MEM_RSP and MEM_PRM the address is pushed
            // unchanged with length 0.
            int a = Forth.POP_P_STACK();
            int c = 0;
            switch (Forth.A2M(a))
            {
                case Forth.MEM_DEF:
                    c = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(a)].Definition[Forth.A2D(a)])[a % 4];
                    a++;
                    break;
                case Forth.MEM_RSP:
                    Forth.DoOutput("MemoryType 1 Not Implemented", false);
                    break;
                case Forth.MEM_PRM:
                    Forth.DoOutput("MemoryType 2 Not Implemented", false);
                    break;
                case Forth.MEM_WRD:
                    c = (byte)Forth.STRING_BUFFER[Forth.A2A(a)];
                    a++;
                    break;
            }

            Forth.PUSH_P_STACK(a);
            Forth.PUSH_P_STACK(c);
            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> MOVE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("MOVE", 0x00, delegate (DictionaryEntry e)
        {
            int u = Forth.POP_P_STACK();
            int a2 = Forth.POP_P_STACK();
            int a1 = Forth.POP_P_STACK();
            // The direction depends on the addresses. When a2 > a1 the copy starts at the last
            // byte and walks down, so an overlapping source is read before it is overwritten.
            // Example: a1 100, a2 102, u 4 copies 103 to 105, 102 to 104, 101 to 103, then 100 to
            // 102.
            int step = a2 > a1 ? -1 : 1;
            if (step < 0)
            {
                a1 += u - 1;
                a2 += u - 1;
            }

            for (var i = 0; i < u; i++)
            {
                byte c = 0;
                switch (Forth.A2M(a1))
                {
                    case Forth.MEM_DEF:
                        Int32ByteUnion tmp = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(a1)].Definition[Forth.A2D(a1)]);
                        c = tmp[a1 % 4];
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        c = (byte)Forth.STRING_BUFFER[Forth.A2A(a1)];
                        break;
                }

                switch (Forth.A2M(a2))
                {
                    case Forth.MEM_DEF:
                        var cell = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(a2)].Definition[Forth.A2D(a2)]);
                        cell[a2 % 4] = c;
                        Forth.Dictionary[Forth.A2I(a2)].Definition[Forth.A2D(a2)] = cell.iVal;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.STRING_BUFFER[Forth.A2A(a2)] = (char)c;
                        break;
                }

                a1 += step;
                a2 += step;
            }

            Forth.NEXT();
        }));

        private static readonly Lazy<DictionaryEntry> TWOMUL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2*", 0x00, delegate (DictionaryEntry e)
        {
            var v1 = Forth.POP_P_STACK();
            // Shift left by one; 2/ below shifts arithmetically and keeps the sign, so -5 2/ gives
            // -3, rounding toward minus infinity.
            Forth.PUSH_P_STACK(v1 << 1);
        }));

        private static readonly Lazy<DictionaryEntry> TWODIV = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2/", 0x00, delegate (DictionaryEntry e)
        {
            var v1 = Forth.POP_P_STACK();
            Forth.PUSH_P_STACK(v1 >> 1);
        }));

        private static readonly Lazy<DictionaryEntry> ULT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("U<", 0x00, delegate (DictionaryEntry e)
            {
                // Compares as uint, with u1 the top value and u2 the deeper one, so 1 -1 U< is
                // true because -1 reads as 4294967295. U> further on uses the same order.
                var u1 = (uint)Forth.POP_P_STACK();
                var u2 = (uint)Forth.POP_P_STACK();

                // bool = bool; 0 = false; !0 = true
                Forth.PARAM_STACK.Push(u2 < u1 ? -1 : 0);
                Forth.NEXT();
            }));

        private static readonly Lazy<DictionaryEntry> EXECUTE = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("EXECUTE", 0x00, delegate (DictionaryEntry e)
            {
                // Pops an entry address and invokes that entry only when its index is above 0;
                // index 0 or below does nothing.
                var i1 = Forth.POP_P_STACK();
                if (Forth.A2I(i1) > 0)
                {
                    Forth.Dictionary[Forth.A2I(i1)].Invoke();
                }
            }));

        private static readonly Lazy<DictionaryEntry> MULDIV = new Lazy<DictionaryEntry>(() => new DictionaryEntry("*/", 0x00, delegate (DictionaryEntry e)
        {
            long v3 = Convert.ToInt64(Forth.POP_P_STACK());
            long v2 = Convert.ToInt64(Forth.POP_P_STACK());
            long v1 = Convert.ToInt64(Forth.POP_P_STACK());
            Forth.PUSH_P_STACK((int)((v1 * v2) / v3));
        }));

        private static readonly Lazy<DictionaryEntry> MULDIVMOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("*/MOD", 0x00, delegate (DictionaryEntry e)
        {
            long v3 = Convert.ToInt64(Forth.POP_P_STACK());
            long v2 = Convert.ToInt64(Forth.POP_P_STACK());
            long v1 = Convert.ToInt64(Forth.POP_P_STACK());
            long v5 = 0;
            long v4 = Math.DivRem(v1 * v2, v3, out v5);
            Forth.PARAM_STACK.Push((int)v5);
            Forth.PARAM_STACK.Push((int)v4);
        }));

        /// <summary>
        /// Immediate. It appends LIT &lt;address&gt; , to the entry being compiled, so when that
        /// entry later runs it compiles the postponed word into whatever entry is last at that
        /// time. Entry indexes of 0 or below add nothing.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> POSTPONE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("POSTPONE", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
        {
            WORD.Value.Invoke();
            FIND.Value.Invoke();
            int v1 = Forth.PARAM_STACK.Pop();
            if (Forth.A2I(v1) > 0)
            {
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                Forth.Dictionary.Last().Definition.Add(v1);
                Forth.Dictionary.Last().Definition.Add(Forth.Locate(","));
            }
        }));

        /// <summary>
        /// Interprets text in memory by splicing it into the input queue. Pending input is set
        /// aside, the u characters are read one at a time through C@ and queued with a trailing
        /// newline, INTERPRET runs once, and the saved input is queued again behind what remains.
        /// INTERPRET handles one token per call, so the rest of the text stays at the front of the
        /// queue, and QUIT's loop reads it before the saved input.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> EVALUATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EVALUATE", 0x00, delegate (DictionaryEntry e)
        {
            int u = Forth.POP_P_STACK();
            int a = Forth.POP_P_STACK();
            if (u != 0)
            {
                var n = new Queue<char>();
                while (Forth.input.Count > 0)
                {
                    n.Enqueue(Forth.input.Dequeue());
                }

                for (var i = 0; i < u; i++)
                {
                    Forth.PUSH_P_STACK(a + i);
                    FETCHBYTE.Value.Invoke();
                    char c = (char)Forth.POP_P_STACK();
                    Forth.input.Enqueue(c);
                }

                Forth.input.Enqueue('\n');

                INTERPRET.Value.Invoke();

                while (n.Count > 0)
                {
                    Forth.input.Enqueue(n.Dequeue());
                }
            }
        }));

        internal static readonly Lazy<DictionaryEntry> DOES = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DOES>", 0x00, delegate (DictionaryEntry e)
        {
            // Not immediate. When it runs in compile mode it appends the DODOES token to the
            // newest entry; otherwise it does nothing.
            if (Forth.STATE == Forth.COMPILE_MODE)
            {
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("DODOES"));
            }
        }));

        private static readonly Lazy<DictionaryEntry> TOBODY = new Lazy<DictionaryEntry>(() => new DictionaryEntry(">BODY", 0x00, delegate (DictionaryEntry e)
        {
            Forth.PUSH_P_STACK(Forth.POP_P_STACK());
            Forth.NEXT();
        }));

        /// <summary>
        /// Threaded code. LIT 0 LIT 0 followed by the address of the hidden (CREATE), taken from
        /// its list index, makes an entry with a zero-length name. LATEST @ leaves that entry's
        /// address on the stack as the result. Then, as with colon, DOCOL is compiled as the first
        /// cell, the entry is hidden and compile mode starts.
        /// </summary>
        [Depends("LATEST")]
        private static readonly Lazy<DictionaryEntry> COLON_NONAME = new Lazy<DictionaryEntry>(() => new DictionaryEntry(":NONAME", 0x00, new Int32[]
        { Forth.Locate("DOCOL")
        , Forth.Locate("LIT")
        , 0
        , Forth.Locate("LIT")
        , 0
        , Forth.I2A(Forth.Dictionary.IndexOf(PAREN_CREATE.Value))
        , Forth.Locate("LATEST")
        , Forth.Locate("@")
        , Forth.Locate("LIT")
        , Forth.Locate("DOCOL")
        , Forth.Locate(",")
        , Forth.Locate("LATEST")
        , Forth.Locate("@")
        , Forth.Locate("HIDDEN")
        , Forth.Locate("]")
        , Forth.Locate("EXIT")
        }));

        private static readonly Lazy<DictionaryEntry> LESSNUMBERSIGN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("<#", 0x00, delegate (DictionaryEntry e)
        {
            // Starts a pictured number. PICTURE is cleared, and the digit words below prepend to
            // it, so digits are produced lowest first but read highest first.
            Forth.PICTURE = string.Empty;
        }));

        private static readonly Lazy<DictionaryEntry> NUMBERSIGNGREATER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("#>", 0x00, delegate (DictionaryEntry e)
        {
            // Drops the double, copies PICTURE to the end of STRING_BUFFER, and pushes the tagged
            // start and the length, ready for TYPE. Example: 255 S>D <# #S #> TYPE prints 255.
            Forth.POP_P_STACK();
            Forth.POP_P_STACK();

            int start = Forth.STRING_BUFFER.Count;
            string picture = Forth.PICTURE;
            foreach (char c in picture)
            {
                Forth.STRING_BUFFER.Add(c);
            }

            Forth.PUSH_P_STACK(start | Forth.MEM_WRD);
            Forth.PUSH_P_STACK(Forth.STRING_BUFFER.Count - start);
        }));

        private static readonly Lazy<DictionaryEntry> HOLD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("HOLD", 0x00, delegate (DictionaryEntry e)
        {
            // Prepends one character, from the low 16 bits of the popped cell, to PICTURE.
            Forth.PICTURE = string.Concat(((char)Forth.POP_P_STACK()).ToString(), Forth.PICTURE);
        }));

        private static readonly Lazy<DictionaryEntry> SIGN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SIGN", 0x00, delegate (DictionaryEntry e)
        {
            // Prepends a minus sign only when the popped single cell is negative; a zero or
            // positive value leaves PICTURE as it is.
            if (Forth.POP_P_STACK() < 0)
            {
                Forth.PICTURE = string.Concat("-", Forth.PICTURE);
            }
        }));

        private static readonly Lazy<DictionaryEntry> NUMBERSIGN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("#", 0x00, delegate (DictionaryEntry e)
        {
            // Divides the double by BASE, prepends the remainder's digit and leaves the quotient
            // as a double. Digits above 9 use capital letters: 255 in BASE 16 gives F and leaves
            // 15. Math.Abs keeps the digit of a negative value in range while the quotient keeps
            // its sign.
            Int64 quot = Forth.POP_P_STACK_2D();
            Int64 rem;
            quot = Math.DivRem(quot, Forth.BASE, out rem);
            rem = Math.Abs(rem);
            char c = (char)((rem < 10) ? rem + (short)'0' : (rem - 10) + (short)'A');
            Forth.PICTURE = string.Concat(c.ToString(), Forth.PICTURE);
            Forth.PUSH_D2P_STACK(quot);
        }));

        private static readonly Lazy<DictionaryEntry> NUMBERSIGNS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("#S", 0x00, delegate (DictionaryEntry e)
        {
            // Repeats the # step until the quotient is 0, so at least one digit is produced and 0
            // gives "0". The absolute value is divided each time, so a negative number's digits
            // come out without a sign, which SIGN adds. The word ends by pushing 0 as a double,
            // low cell then high cell.
            Int64 quot = Forth.POP_P_STACK_2D();
            do
            {
                Int64 rem;
                quot = Math.DivRem(Math.Abs(quot), Forth.BASE, out rem);
                rem = Math.Abs(rem);
                char c = (char)((rem < 10) ? rem + (short)'0' : (rem - 10) + (short)'A');
                Forth.PICTURE = string.Concat(c.ToString(), Forth.PICTURE);
            }
            while (quot != 0);

            Forth.PUSH_P_STACK((int)(quot & 0xffffffff));
            Forth.PUSH_P_STACK((int)(quot >> 32));
        }));

        private static readonly Lazy<DictionaryEntry> STOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("S>D", 0x00, delegate (DictionaryEntry e)
        {
            // Sign-extends to 64 bits and pushes the low cell and then the high cell: 5 gives 5 0,
            // and -1 gives -1 -1.
            Int64 tmp = Forth.POP_P_STACK();
            Forth.PUSH_P_STACK((int)(tmp & 0xffffffff));
            Forth.PUSH_P_STACK((int)(tmp >> 32));
        }));

        private static readonly Lazy<DictionaryEntry> M_STAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("M*", 0x00, delegate (DictionaryEntry e)
        {
            // Both values are widened to 64 bits, so the product of any two ints fits: -2147483648
            // squared is 2^62.
            Int64 n2 = Forth.POP_P_STACK();
            Int64 n1 = Forth.POP_P_STACK();
            Forth.PUSH_D2P_STACK(n1 * n2);
        }));

        private static readonly Lazy<DictionaryEntry> UM_STAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("UM*", 0x00, delegate (DictionaryEntry e)
        {
            // The two operands are popped with POP_P_STACK_2U and multiplied as 64-bit unsigned
            // values, pushed back as an unsigned double.
            UInt64 n2 = Forth.POP_P_STACK_2U();
            UInt64 n1 = Forth.POP_P_STACK_2U();
            Forth.PUSH_UD2P_STACK(n1 * n2);
        }));

        private static readonly Lazy<DictionaryEntry> FM_SLASH_MOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FM/MOD", 0x00, delegate (DictionaryEntry e)
        {
            // Floored division: the quotient rounds toward minus infinity and the remainder takes
            // the divisor's sign. Example: the double -7 divided by 2 gives quotient -4 and
            // remainder 1, where SM/REM gives -3 and -1. The quotient is computed through a
            // double, and the remainder is pushed first.
            Int32 n1 = Forth.POP_P_STACK();
            Int64 d = Forth.POP_P_STACK_2D();
            Int64 q = (long)Math.Floor(d / (1.0 * n1));
            Int64 r = d - (n1 * q);
            Forth.PUSH_P_STACK((int)r);
            Forth.PUSH_P_STACK((int)q);
        }));

        private static readonly Lazy<DictionaryEntry> UM_SLASH_MOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("UM/MOD", 0x00, delegate (DictionaryEntry e)
        {
            // Unsigned double divided by a 32-bit divisor. Both results are cut to 32 bits when
            // pushed, remainder first, and a zero divisor throws DivideByZeroException.
            UInt32 u1 = (UInt32)Forth.POP_P_STACK();
            UInt64 ud = Forth.POP_P_STACK_2UD();
            UInt64 q = ud / u1;
            UInt64 r = ud - (u1 * q);
            Forth.PUSH_P_STACK((int)(UInt32)r);
            Forth.PUSH_P_STACK((int)(UInt32)q);
        }));

        private static readonly Lazy<DictionaryEntry> SM_SLASH_REM = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SM/REM", 0x00, delegate (DictionaryEntry e)
        {
            // Symmetric division that truncates toward zero through Math.DivRem; the remainder has
            // the dividend's sign.
            Int32 n1 = Forth.POP_P_STACK();
            Int64 d = Forth.POP_P_STACK_2D();
            Int64 rem;
            Int64 quot = Math.DivRem(d, n1, out rem);
            Forth.PUSH_P_STACK((int)rem);
            Forth.PUSH_P_STACK((int)quot);
        }));

        /// <summary>
        /// Answers a query string. Known queries push their value and then -1, while unknown
        /// queries and capabilities reported as absent push a single 0. MAX-FLOAT puts its value on
        /// the float stack and only the -1 flag on the data stack. MAX-D, MAX-U and MAX-UD go
        /// through the two-cell push helpers.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> ENVIRONMENT_QUERY = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ENVIRONMENT?", 0x00, delegate (DictionaryEntry e)
        {
            int u1 = Forth.POP_P_STACK();
            int a1 = Forth.POP_P_STACK();
            string q = Forth.FetchWord(a1, u1, true);
            // string.Equals compares ordinally, so query names must match exactly, including case.
            if (q.Equals("/COUNTED-STRING"))
            {
                Forth.PUSH_P_STACK(254);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("/HOLD"))
            {
                Forth.PUSH_P_STACK(256);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("/PAD"))
            {
                Forth.PUSH_P_STACK(Forth.PAD_SIZE);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("ADDRESS-UNITS-BITS"))
            {
                Forth.PUSH_P_STACK(8);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("FLOORED"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("FLOATING-STACK"))
            {
                Forth.PUSH_P_STACK(65535 + 1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("MAX-FLOAT"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_F_STACK(double.MaxValue);
            }
            else if (q.Equals("MAX-CHAR"))
            {
                Forth.PUSH_P_STACK(127);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("MAX-D"))
            {
                Forth.PUSH_UD2P_STACK(0x7fffffffffffffff);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("MAX-N"))
            {
                Forth.PUSH_P_STACK(0x7fffffff);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("MAX-U"))
            {
                Forth.PUSH_U2P_STACK(0xffffffff);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("MAX-UD"))
            {
                Forth.PUSH_UD2P_STACK(0xffffffffffffffff);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("RETURN-STACK-CELLS"))
            {
                Forth.PUSH_P_STACK(65535 + 1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("STACK-CELLS"))
            {
                Forth.PUSH_P_STACK(65535 + 1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("#LOCALS"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("WORDLISTS"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("CORE") || q.Equals("CORE-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("BLOCK") || q.Equals("BLOCK-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("DOUBLE"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("DOUBLE-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("EXCEPTION") || q.Equals("EXCEPTION-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("FACILITY"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("FACILITY-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("FILE") || q.Equals("FILE-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("FLOATING") || q.Equals("FLOATING-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("LOCALS") || q.Equals("LOCALS-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("MEMORY") || q.Equals("MEMORY-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("TOOLS"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (q.Equals("TOOLS-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("SEARCH-ORDER") || q.Equals("SEARCH-ORDER-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else if (q.Equals("STRING") || q.Equals("STRING-EXT"))
            {
                Forth.PUSH_P_STACK(0);
            }
            else
            {
                Forth.PUSH_P_STACK(0);
            }
        }));

        private static readonly Lazy<DictionaryEntry> ABORT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ABORT", 0x00, delegate (DictionaryEntry e)
        {
            // Throws AbortException with code -1 and an empty message. QUIT catches it, prints
            // nothing for the empty message, and reinitialises the engine.
            throw new AbortException(-1, string.Empty);
        }));

        internal static readonly Lazy<DictionaryEntry> PAREN_ABORT_QUOTE = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("(ABORT\")", DictionaryEntry.F_HIDDEN, delegate (DictionaryEntry e)
            {
                // This word is an internal word
            }));

        /// <summary>
        /// Immediate. While compiling it appends the hidden (ABORT") token, followed by a length
        /// cell and the packed text, exactly as S" does. When interpreting it reads the text and
        /// throws AbortException -2 with that text only if the popped flag is nonzero.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> ABORT_QUOTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ABORT\"", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
        {
            switch (Forth.STATE)
            {
                case Forth.COMPILE_MODE:
                    // FindHidden is true only for the lookup of the hidden (ABORT") entry and is
                    // reset at once, so later lookups run with it false again.
                    Forth.FindHidden = true;
                    Forth.Dictionary[Forth.Dictionary.Count - 1].Definition.Add(Forth.Locate("(ABORT\")"));
                    Forth.FindHidden = false;

                    int t1 = Forth.Dictionary.Last().Definition.Count;
                    Forth.Dictionary.Last().Definition.Add(0);
                    char c1 = '\0';
                    var b2 = new Int32ByteUnion(0);
                    int j1 = 0;
                    do
                    {
                        c1 = Forth.DoInputChar(true);
                        if (c1 != '\"')
                        {
                            b2[j1 % 4] = (byte)c1;
                            if ((j1 % 4) == 3)
                            {
                                Forth.Dictionary.Last().Definition.Add(b2.iVal);
                                b2.iVal = 0;
                            }

                            j1++;
                        }
                    }
                    while (c1 != '\"');

                    if ((j1 % 4) != 0)
                    {
                        Forth.Dictionary.Last().Definition.Add(b2.iVal);
                        b2.iVal = 0;
                    }

                    Forth.Dictionary.Last().Definition[t1] = j1;
                    break;
                case Forth.IMMEDIATE_MODE:
                    // The flag is popped before the text is read, and the text is consumed either
                    // way, so a zero flag simply skips it.
                    int a = Forth.POP_P_STACK();
                    string str1 = string.Empty;
                    char c;
                    do
                    {
                        c = Forth.DoInputChar(true);
                        if (c != '\"')
                        {
                            str1 += c.ToString();
                        }
                    }
                    while (c != '\"');

                    if (a != 0)
                    {
                        throw new AbortException(-2, str1);
                    }

                    break;
            }
        }));

        private static readonly Lazy<DictionaryEntry> NEQ = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("<>", 0x00, delegate (DictionaryEntry e)
                  {
                      int u2 = Forth.POP_P_STACK();
                      int u1 = Forth.POP_P_STACK();

                      // bool = bool; 0 = false; !0 = true
                      Forth.PARAM_STACK.Push(u1 != u2 ? -1 : 0);
                      Forth.NEXT();
                  }));

        private static readonly Lazy<DictionaryEntry> ZNEQU = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("0<>", 0x00, delegate (DictionaryEntry e)
                  {
                      int u1 = Forth.POP_P_STACK();

                      // bool = bool; 0 = false; !0 = true
                      Forth.PARAM_STACK.Push(u1 != 0 ? -1 : 0);
                      Forth.NEXT();
                  }));

        private static readonly Lazy<DictionaryEntry> ZGT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("0>", 0x00, delegate (DictionaryEntry e)
            {
                int u = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(u > 0 ? -1 : 0);
                Forth.NEXT();
            }));

        private static readonly Lazy<DictionaryEntry> VALUE = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("VALUE", 0x00, delegate (DictionaryEntry e)
                  {
                      // Layout DOCOL LIT n EXIT, the same as CONSTANT, but cell 2, which holds n,
                      // is changed later by TO and +TO. It appends through LATEST, which CREATE
                      // has just set to the new entry.
                      CREATE.Value.Invoke();
                      Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("DOCOL"));
                      Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("LIT"));
                      Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.POP_P_STACK());
                      Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("EXIT"));
                  }));

        /// <summary>
        /// Immediate. When interpreting it stores the popped number in cell 2 of the named entry.
        /// When compiling it appends LIT (address + 8) !, so the store happens when the compiled
        /// word runs. Example: 5 VALUE X, then 9 TO X, makes X push 9.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> TO = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("TO", DictionaryEntry.F_IMMED, delegate (DictionaryEntry e)
            {
                WORD.Value.Invoke();
                FIND.Value.Invoke();
                int v = Forth.POP_P_STACK();
                switch (Forth.STATE)
                {
                    case Forth.COMPILE_MODE:
                        Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("LIT"));
                        Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(v + 8);
                        Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("!"));
                        break;
                    case Forth.IMMEDIATE_MODE:
                        Forth.Dictionary[Forth.A2I(v)].Definition[2] = Forth.POP_P_STACK();
                        break;
                }
            }));

        private static readonly Lazy<DictionaryEntry> UGT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("U>", 0x00, delegate (DictionaryEntry e)
            {
                var u1 = (uint)Forth.POP_P_STACK();
                var u2 = (uint)Forth.POP_P_STACK();

                // bool = bool; 0 = false; !0 = true
                Forth.PARAM_STACK.Push(u2 > u1 ? -1 : 0);
                Forth.NEXT();
            }));

        private static readonly Lazy<DictionaryEntry> PICK = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("PICK", 0x00, delegate (DictionaryEntry e)
            {
                int xu = Forth.POP_P_STACK();
                // ToArray lists the top first, so xu = 0 copies the top and 1 copies the item
                // below it. An xu at or beyond the depth throws IndexOutOfRangeException.
                int x = Forth.PARAM_STACK.ToArray()[xu];
                Forth.PUSH_P_STACK(x);
            })); // Take the xu-th value placed on the param stack and place on top.
                 // 0 PICK is equivalent to DUP, 1 PICK is equivalent to OVER.

        private static readonly Lazy<DictionaryEntry> ROLL = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("ROLL", 0x00, delegate (DictionaryEntry e)
            {
                // Removes the xu-th item and pushes it on top. The stack is cleared and rebuilt
                // from the array's last, deepest element upward, skipping index xu. Example: 1 2 3
                // with 2 ROLL becomes 2 3 1, and 0 ROLL leaves the stack as it was.
                int xu = Forth.POP_P_STACK();
                int[] tmpStk = Forth.PARAM_STACK.ToArray();
                int result = tmpStk[xu];
                Forth.PARAM_STACK.Clear();
                for (int i = tmpStk.Count() - 1; i >= 0; i--)
                {
                    if (i != xu)
                    {
                        Forth.PUSH_P_STACK(tmpStk[i]);
                    }
                }

                Forth.PUSH_P_STACK(result);
            })); // place the xu-th value on the param stack on top

        private static readonly Lazy<DictionaryEntry> SAVE_INPUT = new Lazy<DictionaryEntry>(() =>
            new DictionaryEntry("SAVE-INPUT", 0x00, delegate (DictionaryEntry e)
            {
                // Moves every queued input character onto the data stack, empties the queue, and
                // pushes the count. Characters are pushed from the tail back to the head, so the
                // next character to be read ends up just under the count: pending input ab leaves
                // 98 97 2.
                int i = 0;
                foreach (char c in Forth.input.ToArray().Reverse())
                {
                    Forth.PUSH_P_STACK(c);
                    i++;
                }

                for (int j = 0; j < i; j++)
                {
                    Forth.input.Dequeue();
                }

                Forth.PUSH_P_STACK(i);
            }));

        private static readonly Lazy<DictionaryEntry> RESTORE_INPUT = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("RESTORE-INPUT", 0x00, delegate (DictionaryEntry e)
                  {
                      // Pops the count and then that many characters, enqueuing them in pop order,
                      // which restores what SAVE-INPUT saved in its original order. It pushes 0
                      // when all were restored and -1 when the data stack ran out first. The
                      // characters join the end of the queue, behind any input queued since.
                      int i = Forth.POP_P_STACK();
                      while (i > 0 && Forth.PARAM_STACK.Count > 0)
                      {
                          Forth.input.Enqueue((char)Forth.POP_P_STACK());
                          i--;
                      }

                      Forth.PUSH_P_STACK(i == 0 ? 0 : -1);
                  }));

        private static readonly Lazy<DictionaryEntry> ACCEPT = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("ACCEPT", 0x00, delegate (DictionaryEntry e)
                  {
                      // ( addr max -- n ): reads up to max characters with DoInputChar(false),
                      // skipping NUL results and stopping at CR or LF, which is not stored. Each
                      // character is written at the next address, and the count stored is pushed.
                      // A definition address keeps only the low byte of each character.
                      int u1 = Forth.POP_P_STACK();
                      int u2 = Forth.POP_P_STACK();
                      int n = 0;
                      while (n < u1)
                      {
                          char c = Forth.DoInputChar(false);
                          if (c == '\0')
                          {
                              continue;
                          }

                          if (c == '\n' || c == '\r')
                          {
                              break;
                          }

                          switch (Forth.A2M(u2))
                          {
                              case Forth.MEM_DEF:
                                  Int32ByteUnion tmp = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(u2)].Definition[Forth.A2D(u2)]);
                                  tmp[u2 % 4] = (byte)c;
                                  Forth.Dictionary[Forth.A2I(u2)].Definition[Forth.A2D(u2)] = tmp.iVal;
                                  break;
                              case Forth.MEM_RSP:
                                  Forth.DoOutput("MemoryType 1 Not Implemented", false);
                                  break;
                              case Forth.MEM_PRM:
                                  Forth.DoOutput("MemoryType 2 Not Implemented", false);
                                  break;
                              case Forth.MEM_WRD:
                                  Forth.STRING_BUFFER[Forth.A2A(u2)] = c;
                                  break;
                          }

                          u2++;
                          n++;
                      }

                      Forth.PUSH_P_STACK(n);
                  }));

        private static readonly Lazy<DictionaryEntry> REFILL = new Lazy<DictionaryEntry>(() =>
                  new DictionaryEntry("REFILL", 0x00, delegate (DictionaryEntry e)
                  {
                      // Only reports whether queued input remains; it reads nothing itself.
                      Forth.PUSH_P_STACK(Forth.input.Count > 0 ? -1 : 0);
                  }));

        /// <summary>
        /// Same variable layout as DP; cell 6 starts as Forth.SPAN when this Lazy is evaluated.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> SPAN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SPAN", 0x00, new Int32[]
           { Forth.Locate("DOCOL")
           , Forth.Locate("LIT")
           , (((Forth.Dictionary.IndexOf(Forth.Dictionary.Last())+1)<<16)+24)
           , Forth.Locate("BRANCH")
           , 12
           , Forth.Locate("LIT")
           , Forth.SPAN
           , Forth.Locate("EXIT")
           }));

        private static readonly Lazy<DictionaryEntry> EXPECT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EXPECT", 0x00, delegate (DictionaryEntry e)
        {
            // Runs ACCEPT through a dictionary lookup, so it takes ACCEPT's address and maximum,
            // and stores the received count in Forth.SPAN instead of leaving it on the stack.
            Forth.SPAN = 0;
            Forth.Dictionary[Forth.LocateI("ACCEPT")].Invoke();
            Forth.SPAN = Forth.POP_P_STACK();
        }));

        /// <summary>
        /// Forth source lines ending in a newline that define TRUE as -1 and FALSE as 0, the same
        /// flag values every comparison word here pushes.
        /// </summary>
        private static readonly string TRUE = ": TRUE -1 ;\n";

        private static readonly string FALSE = ": FALSE 0 ;\n";

        private static readonly Lazy<DictionaryEntry> SOURCE_ID = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SOURCE-ID", 0x00,
           delegate (DictionaryEntry e)
           {
               // Pushes 0 unconditionally.
               Forth.PUSH_P_STACK(0);
           }));

        /// <summary>
        /// Pops a delimiter character and copies input up to it into STRING_BUFFER, then pushes the
        /// tagged start and the length, as WORD does. The delimiter is consumed and not stored,
        /// leading spaces are kept, and with no input available the length is 0. Example: with
        /// delimiter ) and pending input abc)def, the result is abc and def is left to read.
        /// </summary>
        private static readonly Lazy<DictionaryEntry> PARSE = new Lazy<DictionaryEntry>(() =>
           new DictionaryEntry("PARSE", 0x00, delegate (DictionaryEntry e)
           {
               int start = Forth.STRING_BUFFER.Count;
               char c1 = (char)Forth.POP_P_STACK();

               if (Forth.DoInputAvailable() == true)
               {
                   char c2 = Forth.DoInputChar(true);
                   while (c1 != c2)
                   {
                       Forth.STRING_BUFFER.Add(c2);
                       c2 = Forth.DoInputChar(true);
                   }
               }

               Forth.PARAM_STACK.Push(start | Forth.MEM_WRD);
               Forth.PARAM_STACK.Push(Forth.STRING_BUFFER.Count - start);
               Forth.NEXT();
           }));

        private static readonly Lazy<DictionaryEntry> MARKER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("MARKER", 0x00, delegate (DictionaryEntry e)
        {
            // Creates a word compiled as DOCOL LIT <own address> (MARKER) EXIT. LATEST already
            // names the new entry when the LIT cell is added, so running the marker passes its own
            // index to ForgetMarker. FindHidden is set only around the lookup of the hidden
            // (MARKER).
            CREATE.Value.Invoke();
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
            Forth.Dictionary.Last().Definition.Add(Forth.LATEST);
            Forth.FindHidden = true;
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("(MARKER)"));
            Forth.FindHidden = false;
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
        }));

        private static readonly Lazy<DictionaryEntry> PAREN_MARKER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(MARKER)", DictionaryEntry.F_HIDDEN, delegate (DictionaryEntry e)
        {
            // Hidden runtime of MARKER words: pops an entry address and passes its list index to
            // ForgetMarker.
            int i = Forth.POP_P_STACK();
            Forth.ForgetMarker(Forth.A2I(i));
        }));

        #endregion Memory procedures

        #endregion C core words
    }
}
