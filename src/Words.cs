/*
 * Builds built-in Forth words as lazily created dictionary entries, each pairing a word name and a
 * flag value of 0 with a delegate that works on the parameter stack through the shared Forth
 * helpers. The double-number words move 64-bit values on and off the stack through the 2D and 2UD
 * pop and push helpers. The memory words CMOVE, CMOVE> and DUMP use A2M to map a flat address to a
 * memory type. They then reach a single byte inside a 32-bit definition cell through
 * Int32ByteUnion, indexed by address modulo 4. Defining words run CREATE or VARIABLE first and
 * then append cells to Dictionary.Last(). Some words reuse other words' delegates, such as CMOVE>
 * driving CMOVE one byte at a time and SEE handing off to PAREN_SEE.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using static SharpForth.Forth;

namespace SharpForth
{
  public static partial class Words
  {
    internal static readonly Lazy<DictionaryEntry> TWO_CONSTANT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2CONSTANT", 0,
      delegate
      {
        // CREATE runs before the pops, and the compiled body is appended to whatever
        // Dictionary.Last() is afterwards.
        CREATE.Value.Invoke();

        // The top cell is the upper one. For 1 2 2CONSTANT X, xUpper is 2 and xLower is 1.
        int xUpper = POP_P_STACK();
        int xLower = POP_P_STACK();

        Dictionary.Last().Definition.Add(Locate("DOCOL"));
        Dictionary.Last().Definition.Add(Locate("LIT"));
        // LIT xLower is compiled before LIT xUpper, so running the word pushes 1 and then 2, which
        // restores the original stack order.
        Dictionary.Last().Definition.Add(xLower);
        Dictionary.Last().Definition.Add(Locate("LIT"));
        Dictionary.Last().Definition.Add(xUpper);
        Dictionary.Last().Definition.Add(Locate("EXIT"));

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> TWO_VARIABLE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2VARIABLE", 0,
      delegate
      {
        VARIABLE.Value.Invoke();

        // One extra zero cell after what VARIABLE set up gives the entry room for a second cell.
        Dictionary.Last().Definition.Add(0);

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> D_PLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D+", 0,
      delegate
      {
        ulong d2 = POP_P_STACK_2UD();
        ulong d1 = POP_P_STACK_2UD();

        // The add is unsigned 64-bit and wraps on overflow. Because the bits match two's
        // complement, signed doubles add correctly too.
        PUSH_UD2P_STACK((d1 + d2));
      } ));

    internal static readonly Lazy<DictionaryEntry> D_MINUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D-", 0,
      delegate
      {
        ulong d2 = POP_P_STACK_2UD();
        ulong d1 = POP_P_STACK_2UD();

        // The subtraction wraps, so 5. 7. D- gives 2^64-2, which reads back as -2 when popped as
        // signed.
        PUSH_UD2P_STACK((d1 - d2));
      } ));

    internal static readonly Lazy<DictionaryEntry> D_DOT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D.", 0,
      delegate
      {
        long l1 = POP_P_STACK_2D();

        DoOutput("{0}", l1);
      } ));

    internal static readonly Lazy<DictionaryEntry> D_DOT_R = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D.R", 0,
      delegate
      {
        // The field width is on top, above the double. PadLeft never truncates, and a negative
        // width makes it throw ArgumentOutOfRangeException.
        int n1 = POP_P_STACK();
        long l1 = POP_P_STACK_2D();

        string s1 = l1.ToString().PadLeft(n1);
        DoOutput("{0}", s1);
      } ));

    internal static readonly Lazy<DictionaryEntry> D_ZERO_LESS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D0<", 0,
      delegate
      {
        long l1 = POP_P_STACK_2D();

        PUSH_P_STACK((l1 < 0) ? TRUE : FALSE);
      } ));

    internal static readonly Lazy<DictionaryEntry> D_ZERO_EQUALS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D0=", 0,
      delegate
      {
        long l1 = POP_P_STACK_2D();

        PUSH_P_STACK((l1 == 0) ? TRUE : FALSE);
      } ));

    internal static readonly Lazy<DictionaryEntry> D_TWO_STAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D2*", 0,
      delegate
      {
        ulong ul1 = POP_P_STACK_2UD();

        // Shifting the unsigned value drops the top bit without an exception.
        PUSH_UD2P_STACK((ul1 << 1));
      } ));

    internal static readonly Lazy<DictionaryEntry> D_TWO_SLASH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D2/", 0,
      delegate
      {
        long l1 = POP_P_STACK_2D();

        // The signed shift rounds toward negative infinity, so -3 D2/ gives -2, not -1.
        PUSH_D2P_STACK((l1 >> 1));
      } ));

    internal static readonly Lazy<DictionaryEntry> D_LESS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D<", 0,
      delegate
      {
        // l1 is the top double (d2) and l2 is the one beneath it (d1), so the test is d1 < d2. For
        // example, 1. 2. D< gives TRUE.
        long l1 = POP_P_STACK_2D();
        long l2 = POP_P_STACK_2D();

        PUSH_P_STACK((l2 < l1) ? TRUE : FALSE);
      } ));

    internal static readonly Lazy<DictionaryEntry> D_EQUALS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D=", 0,
      delegate
      {
        long l1 = POP_P_STACK_2D();
        long l2 = POP_P_STACK_2D();

        PUSH_P_STACK((l2 == l1) ? TRUE : FALSE);
      } ));

    internal static readonly Lazy<DictionaryEntry> D_TO_S = new Lazy<DictionaryEntry>(() => new DictionaryEntry("D>S", 0,
      delegate
      {
        long l = POP_P_STACK_2D();

        // The cast keeps only the low 32 bits when unchecked, so 2^32+5 becomes 5.
        PUSH_P_STACK((int)l);
      } ));

    internal static readonly Lazy<DictionaryEntry> DABS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DABS", 0,
      delegate
      {
        long l = POP_P_STACK_2D();

        // Math.Abs throws OverflowException for long.MinValue.
        PUSH_D2P_STACK(Math.Abs(l));
      } ));

    internal static readonly Lazy<DictionaryEntry> DMAX = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DMAX", 0,
      delegate
      {
        long x = POP_P_STACK_2D();
        long y = POP_P_STACK_2D();

        // x is the top double. On a tie, x is pushed, which is the same value.
        PUSH_D2P_STACK(((y > x) ? y : x));
      } ));

    internal static readonly Lazy<DictionaryEntry> DMIN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DMIN", 0,
      delegate
      {
        long x = POP_P_STACK_2D();
        long y = POP_P_STACK_2D();

        PUSH_D2P_STACK(((y < x) ? y : x));
      } ));

    internal static readonly Lazy<DictionaryEntry> DNEGATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DNEGATE", 0,
      delegate
      {
        long l = POP_P_STACK_2D();

        PUSH_D2P_STACK((-l));
      } ));

    internal static readonly Lazy<DictionaryEntry> M_STAR_SLASH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("M*/", 0,
      delegate
      {
        // The divisor is on top, the multiplier is below it, and the double is below both.
        int x = POP_P_STACK();
        int y = POP_P_STACK();
        long l = POP_P_STACK_2D();

        // BigInteger keeps the product from overflowing before the division. The division
        // truncates toward zero: 10 3 4 gives 7, and -10 3 4 gives -7. A zero divisor throws
        // DivideByZeroException, and a quotient outside long makes the cast throw
        // OverflowException.
        PUSH_D2P_STACK((long)(new System.Numerics.BigInteger(l) * y / x));
      } ));

    internal static readonly Lazy<DictionaryEntry> M_PLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("M+", 0,
      delegate
      {
        int n = POP_P_STACK();
        long l = POP_P_STACK_2D();

        PUSH_D2P_STACK(((l + n)));
      } ));

    internal static readonly Lazy<DictionaryEntry> TIME_AND_DATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TIME&DATE", 0,
      delegate
      {
        DateTime today = DateTime.Now;

        // Seconds are pushed first, so the year ends on top of the stack. DateTime.Now gives local
        // time.
        PUSH_P_STACK(today.Second);
        PUSH_P_STACK(today.Minute);
        PUSH_P_STACK(today.Hour);
        PUSH_P_STACK(today.Day);
        PUSH_P_STACK(today.Month);
        PUSH_P_STACK(today.Year);
      } ));

    internal static readonly Lazy<DictionaryEntry> MS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("MS", 0,
      delegate
      {
        int n = POP_P_STACK();

        // Blocks the interpreter's thread for n milliseconds. -1 sleeps without end, and other
        // negative values throw ArgumentOutOfRangeException.
        Thread.Sleep(n);
      } ));

    internal static readonly Lazy<DictionaryEntry> PAGE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("PAGE", 0,
      delegate
      {
        // The clear-screen marker goes to the normal output and also to the debug listener.
        DoOutput(CLsMarker, false);
        Debug.Print(CLsMarker);

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> EMIT_Q = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EMIT?", 0,
      delegate
      {
        // Output is reported as ready unconditionally.
        PUSH_P_STACK(TRUE);

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> KEY_Q = new Lazy<DictionaryEntry>(() => new DictionaryEntry("KEY?", 0,
      delegate
      {
        // TRUE only while the input collection holds at least one item.
        PUSH_P_STACK((input.Count > 0) ? TRUE : FALSE);

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> AT_XY = new Lazy<DictionaryEntry>(() => new DictionaryEntry("AT-XY", 0,
      delegate
      {
        // The row is on top and the column is below it.
        int ypos = POP_P_STACK();
        int xpos = POP_P_STACK();

        DoOnGotoXY(xpos, ypos);

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> C_MOVE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CMOVE", 0,
      delegate //(a1 a2 u -- )
      {
        // The stack effect is ( src dest u ), with u on top.
        int loopStep = POP_P_STACK(); // count
        int dest = POP_P_STACK(); // to
        int src = POP_P_STACK(); // from

        byte @byte = 0;

        // Copies ascend from low to high addresses. When dest lies just above src, bytes already
        // written are read again: src 100, dest 101, u 3 repeats the byte at 100.
        for (int step = 0; step < loopStep; step++)
          {
            switch (A2M(src + step))
              {
                case MEM_DEF:
                  // A definition cell holds four bytes. The cell is located with A2I and A2D, and
                  // the byte within it is chosen by address modulo 4.
                  @byte = new Int32ByteUnion(Dictionary[A2I((src + step))].Definition[A2D((src + step))])[(src + step) % 4]; // of four bytes, get next byte
                  break;
                case MEM_RSP:
                  // These memory types end the whole copy at once. Bytes already copied stay in
                  // place, and NEXT is skipped.
                  DoOutput("MemoryType 1 Not Implemented", false);
                  return;
                case MEM_PRM:
                  DoOutput("MemoryType 2 Not Implemented", false);
                  return;
                case MEM_WRD:
                  // Casting the char to byte keeps only its low 8 bits.
                  @byte = (byte)STRING_BUFFER[A2A(src + step)];
                  break;
                default:
                  break;
              }

            switch (A2M(dest + step))
              {
                case MEM_DEF:
                  // Read-modify-write: only one byte of the destination cell changes, and the
                  // other three are written back unchanged.
                  Int32ByteUnion tempInt32 = new Int32ByteUnion(Dictionary[A2I((dest + step))].Definition[A2D((dest + step))]);
                  tempInt32[(dest + step) % 4] = @byte;
                  Dictionary[A2I((dest + step))].Definition[A2D((dest + step))] = tempInt32.iVal;
                  break;
                case MEM_RSP:
                  DoOutput("MemoryType 1 Not Implemented", false);
                  return;
                case MEM_PRM:
                  DoOutput("MemoryType 2 Not Implemented", false);
                  return;
                case MEM_WRD:
                  STRING_BUFFER[A2A(dest + step)] = (char)@byte;
                  break;
                default:
                  break;
              }
          }

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> C_MOVE_ADDR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CMOVE>", 0,
      delegate
      {
        // The count is popped first so that a zero or negative count can discard both addresses
        // without copying.
        int l = POP_P_STACK();

        if (l > 0)
          {
            int dest = POP_P_STACK();
            int src = POP_P_STACK();
            // Copies run from the highest offset down, one byte per CMOVE call, so an overlap with
            // dest above src copies correctly.
            for (int i = l - 1; i >= 0; i--)
              {
                PUSH_P_STACK(src + i);
                PUSH_P_STACK(dest + i);
                PUSH_P_STACK(1);
                C_MOVE.Value.Invoke();
              }
          }
        else
          {
            POP_P_STACK();
            POP_P_STACK();
          }

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> FORGET = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FORGET", 0,
      delegate
      {
        // WORD reads the next name, and FIND leaves its result on the parameter stack. That result
        // is popped directly here.
        WORD.Value.Invoke();
        FIND.Value.Invoke();
        int foundAddr = PARAM_STACK.Pop();
        // A result of -1 means the name was not found, and the dictionary is left unchanged.
        if (foundAddr != -1)
          {
            ForgetMarker(A2I(foundAddr));
          }

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> WORDS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("WORDS", 0,
      delegate
      {
        // Reversing the copied list lists the newest entries first. Hidden entries are skipped,
        // and unnamed ones print as {noname}.
        foreach (DictionaryEntry entry in Dictionary.ToArray().Reverse())
          {
            if ((entry.Flags & FORTH_HIDDEN_MASK) != FORTH_HIDDEN_MASK)
              {
                DoOutput(string.Format("{0} ", (string.IsNullOrEmpty(entry.Name)) ? "{noname}" : entry.Name), false);
              }
          }

        DoOutput(string.Empty, true);
        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> SEE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SEE", 0,
      delegate
      {
        // Only in immediate mode is a name read and looked up. In compile mode a debug line is
        // written, and PAREN_SEE works on whatever is already on the stack.
        switch (Forth.STATE)
          {
            case IMMEDIATE_MODE:
              WORD.Value.Invoke();
              FIND.Value.Invoke();
              break;
            case COMPILE_MODE:
              Debug.Print($"{ErrorMarker}SEE delegate in COMPILE_MODE");
              break;
          }

        PAREN_SEE.Value.Invoke();
      } ));

    internal static readonly Lazy<DictionaryEntry> DOTS = new Lazy<DictionaryEntry>(() => new DictionaryEntry(".S", 0,
      delegate
      {
        DoOutput("(", false);
        // The cells are shown in the reverse of ToArray's order and in the current BASE. Nothing
        // is popped.
        foreach (int i in PARAM_STACK.ToArray().Reverse())
          {
            DoOutput(" {0}", DecimalToBase(i, Forth.BASE));
          }

        DoOutput(" ) ", false);

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> BYE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("BYE", 0,
      delegate
      {
        // Sets the shutdown flag rather than exiting, so NEXT still runs afterwards.
        Forth.Shutdown = true;

        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> DUMP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DUMP", 0,
      delegate
      {
        // The length is on top and the start address is below it.
        int iLGT = POP_P_STACK();
        int xaddr = POP_P_STACK();

        byte @byte = 0;
        Int32ByteUnion tempInt32 = new Int32ByteUnion(0);

        DoOutput("  Addres -", false);
        for (int step = 0; step < 8; step++)
          DoOutput(" {0}", step.ToString("X2"));

        DoOutput(" -", false);

        for (int step = 8; step < 16; step++)
          DoOutput(" {0}", step.ToString("X2"));

        DoOutput("", true);

        // An unaligned start still gets its row label. ((xaddr >> 4) << 4) clears the low four
        // bits, so 0x23 is labelled 00000020, and three blank columns fill the skipped bytes.
        if (xaddr % 16 != 0)
          {
            DoOutput("", true);
            DoOutput("{0} -", ((xaddr >> 4) << 4).ToString(("X8")));
            for (int step = 0; step < xaddr % 16; step++)
              DoOutput(" ".PadRight(3), false);
            // Adds the gap that the skipped " -" separator would have taken once the start is past
            // the row's midpoint.
            if (xaddr % 16 > 7)
              DoOutput("  ", false);
          }

        for (int step = 0; step < iLGT; step++)
          {
            // A new row starts at each 16-byte boundary, and a " -" separator goes at the midpoint
            // of each row.
            if (xaddr % 16 == 0)
              {
                DoOutput("", true);
                DoOutput("{0} -", ((xaddr >> 4) << 4).ToString("X8"));
              }
            else if (xaddr % 8 == 0)
              {
                DoOutput(" -", false);
              }

            // Bytes are read by memory type in the same way as in CMOVE. For the unhandled types,
            // a message is printed and the previous byte value is shown.
            switch (A2M(xaddr))
              {
                case MEM_DEF:
                  tempInt32.iVal = Dictionary[A2I(xaddr)].Definition[A2D(xaddr)];
                  @byte = tempInt32[(xaddr) % 4];
                  break;
                case MEM_RSP:
                  DoOutput("MemoryType 1 Not Implemented", false);
                  break;
                case MEM_PRM:
                  DoOutput("MemoryType 2 Not Implemented", false);
                  break;
                case MEM_WRD:
                  @byte = (byte)STRING_BUFFER[A2A(xaddr)];
                  break;
                default:
                  break;
              }

            DoOutput(" {0}", @byte.ToString("X2"));

            xaddr++;
          }
        DoOutput("", true);
        NEXT();
      } ));

    internal static readonly Lazy<DictionaryEntry> MINUS_ROT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("-ROT", 0,
      delegate
      {
        // Effect ( z y x -- x z y ): 1 2 3 -ROT leaves 3 1 2, with 2 on top.
        int x = POP_P_STACK();
        int y = POP_P_STACK();
        int z = POP_P_STACK();

        PARAM_STACK.Push(x);
        PARAM_STACK.Push(z);
        PARAM_STACK.Push(y);

        NEXT();
      } ));
  }
}
