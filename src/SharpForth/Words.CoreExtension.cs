/*
 * Defines built-in words as lazily created dictionary entries. Most are C# delegates that work on
 * the parameter stack and on the Forth class's shared state: the input queue, STRING_BUFFER, the
 * dictionary and the address helpers. A few build or patch Forth cell lists instead. ABORT"
 * compiles a counted, packed string that Execute in DictionaryEntry reads back, VALUE and TO share
 * a fixed cell layout, and MARKER compiles a call to (MARKER). (ABORT") has an empty delegate and
 * is handled by name inside Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpForth
{
    public static partial class Words
    {
        #region Double Number
        /// <summary>
        /// UM/MOD pops an unsigned divisor, then an unsigned double-cell dividend, and pushes the
        /// remainder and then the quotient, so the quotient is on top; 10 and 3 give 1 then 3. Both
        /// results are cut to 32 bits. A zero divisor throws DivideByZeroException from the 64-bit
        /// division.
        /// </summary>
        public static Lazy<DictionaryEntry> UM_SLASH_MOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("UM/MOD", 0x0000, (e) =>
        {
            UInt32 N2 = (UInt32)Forth.POP_P_STACK();
            UInt64 UD1 = Forth.POP_P_STACK_2UD();
            UInt64 RemAndQuot = UD1 / N2;
            UInt64 Rem = UD1 - (N2 * RemAndQuot);
            Forth.PUSH_P_STACK((int)Rem);
            Forth.PUSH_P_STACK((int)RemAndQuot);
        }));

        /// <summary>
        /// SM/REM: Math.DivRem truncates toward zero, so -7 divided by 2 gives quotient -3 and
        /// remainder -1, with the remainder pushed first. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public static Lazy<DictionaryEntry> SM_SLASH_REM = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SM/REM", 0x0000, (e) =>
        {
            int N1 = Forth.POP_P_STACK();
            long D1 = Forth.POP_P_STACK_2D();
            long Rem;
            long Quot = Math.DivRem(D1, N1, out Rem);
            Forth.PUSH_P_STACK((int)Rem);
            Forth.PUSH_P_STACK((int)Quot);
        }));
        #endregion

        #region Core
        /// <summary>
        /// ENVIRONMENT?: a known query pushes its value and then -1 on top. MAX-FLOAT puts its
        /// value on the float stack instead, and MAX-D, MAX-U and MAX-UD use the double or unsigned
        /// push helpers. Queries answered with a single 0, unrecognised ones included, report the
        /// query as not available.
        /// </summary>
        public static Lazy<DictionaryEntry> ENVIRONMENT_QUERY = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ENVIRONMENT?", 0x0000, (e) =>
        {
            // Kind of problemetic that this could case a discrepiancy between actual environment querys and these impls but for compliance
            int PAD_PTR = Forth.POP_P_STACK();
            int PAD_CNT = Forth.POP_P_STACK();
            // The first popped cell is passed as the pointer and the second as the count to
            // FetchWord, which builds the query text.
            string query = Forth.FetchWord(PAD_CNT, PAD_PTR, true);
            if (query.Equals("/COUNTED-STRING"))
            {
                Forth.PUSH_P_STACK(254);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("/HOLD"))
            {
                Forth.PUSH_P_STACK(256);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("/PAD"))
            {
                Forth.PUSH_P_STACK(Forth.PAD_SIZE);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("ADDRESS-UNITS-BITS"))
            {
                Forth.PUSH_P_STACK(8);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("FLOORED"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("FLOATING-STACK"))
            {
                Forth.PUSH_P_STACK((int)UInt16.MaxValue + 1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("MAX-FLOAT"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_F_STACK((double)Double.MaxValue);
            }
            else if (query.Equals("MAX-CHAR"))
            {
                Forth.PUSH_P_STACK(127);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("MAX-D"))
            {
                Forth.PUSH_D2P_STACK(Int64.MaxValue);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("MAX-N"))
            {
                Forth.PUSH_P_STACK((int)Int32.MaxValue);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("MAX-U"))
            {
                Forth.PUSH_U2P_STACK((UInt32)UInt32.MaxValue);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("MAX-UD"))
            {
                Forth.PUSH_UD2P_STACK(UInt64.MaxValue);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("RETURN-STACK-CELLS"))
            {
                Forth.PUSH_P_STACK((int)UInt16.MaxValue + 1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("STACK-CELLS"))
            {
                Forth.PUSH_P_STACK((int)UInt16.MaxValue + 1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("#LOCALS"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("WORDLISTS"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("CORE") || query.Equals("CORE-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("BLOCK") || query.Equals("BLOCK-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("DOUBLE"))
            {
                // DOUBLE, FACILITY and TOOLS answer true as their value and true as the found
                // flag.
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("DOUBLE-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("EXCEPTION") || query.Equals("EXCEPTION-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("FACILITY"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("FACILITY-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("FILE") || query.Equals("FILE-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("FLOATING") || query.Equals("FLOATING-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("LOCALS") || query.Equals("LOCALS-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("MEMORY") || query.Equals("MEMORY-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("TOOLS"))
            {
                Forth.PUSH_P_STACK(-1);
                Forth.PUSH_P_STACK(-1);
            }
            else if (query.Equals("TOOLS-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("SEARCH-ORDER") || query.Equals("SEARCH-ORDER-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else if (query.Equals("STRING") || query.Equals("STRING-EXT"))
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
            else
            {
                Forth.PUSH_P_STACK((int)0x00u);
            }
        }));

        /// <summary>
        /// ABORT throws AbortException with code -1 and an empty message.
        /// </summary>
        public static Lazy<DictionaryEntry> ABORT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ABORT", 0x0000, (e) =>
        {
            throw new AbortException(-1, "");
        }));

        /// <summary>
        /// (ABORT") does nothing when invoked. Execute in DictionaryEntry recognises it by name and
        /// reads the count and text cells that ABORT" compiles after it.
        /// </summary>
        public static Lazy<DictionaryEntry> PAREN_ABORT_QUOTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(ABORT\")", 32, (e) =>
        {

        }));

        public static Lazy<DictionaryEntry> ABORT_QUOTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ABORT\"", 128, (e) =>
        {
            switch (Forth.STATE)
            {
                case Compilation.COMPILE_MODE:
                    {
                        // Bytes to Int32 packing stuff copied from SStore
                        Forth.FindHidden = true;
                        // FindHidden is raised only for this one lookup of (ABORT") and lowered
                        // straight after, so later searches are unaffected.
                        Forth.Dictionary[Forth.Dictionary.Count - 1].Definition.Add(Forth.Locate("(ABORT\")"));
                        Forth.FindHidden = false;

                        // The count cell is reserved now and filled in afterwards, since the
                        // length is only known at the closing quote.
                        int OutgoingLenPtr = Forth.Dictionary.Last().Definition.Count;
                        Forth.Dictionary.Last().Definition.Add((Int32)0);

                        char c = '\x0000';
                        Int32ByteUnion packer = new Int32ByteUnion((Int32)0x0000_0000);
                        int index = 0;
                        do
                        {
                            // Characters up to the closing quote are packed four per cell into
                            // byte slot index mod 4, and each full cell is appended and the packer
                            // cleared. The quote itself is neither stored nor counted, and each
                            // char is cut to a byte.
                            c = Forth.DoInputChar(true);
                            if (c != '\"')
                            {
                                packer[index % 4] = (byte)c;
                                if (index % 4 == 3)
                                {
                                    Forth.Dictionary.Last().Definition.Add(packer.iVal);
                                    packer.iVal = 0x0000_0000;
                                }
                                index++;
                            }
                        }
                        while (c != '\"');
                        // A partial last cell is flushed with its unused bytes at zero. Five
                        // characters give one full cell plus one cell holding the fifth byte, and
                        // 5 is written to the count cell.
                        if (index % 4 != 0)
                        {
                            Forth.Dictionary.Last().Definition.Add(packer.iVal);
                            packer.iVal = 0x0000_0000;
                        }
                        Forth.Dictionary.Last().Definition[OutgoingLenPtr] = index;
                        return;
                    }
                case Compilation.INTERPRET_MODE:
                    {
                        // When interpreting, the flag is popped before the text is read, and the
                        // text up to the quote is consumed either way. A nonzero flag aborts with
                        // code -2 and that text.
                        int test = Forth.POP_P_STACK();
                        string errMsg = String.Empty;
                        char c;
                        do
                        {
                            c = Forth.DoInputChar(true);
                            if (c != '\"')
                            {
                                errMsg += c.ToString();
                            }
                        }
                        while (c != '\"');
                        if (test != 0)
                        {
                            throw new AbortException(-2, errMsg);
                        }
                        return;
                    }
            }
        }));

        /// <summary>
        /// &lt;&gt;, 0&lt;&gt;, 0&gt; and U&gt; push -1 for true and 0 for false, then call
        /// Forth.NEXT.
        /// </summary>
        public static Lazy<DictionaryEntry> NOT_EQUAL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("<>", 0x0000, (e) =>
        {
            int val2 = Forth.POP_P_STACK();
            int val1 = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(val1 != val2 ? -1 : 0);
            Forth.NEXT();
        }));

        public static Lazy<DictionaryEntry> ZERO_NOT_EQUAL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("0<>", 0x0000, (e) =>
        {
            int val1 = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(val1 != 0 ? -1 : 0);
            Forth.NEXT();
        }));

        public static Lazy<DictionaryEntry> ZERO_GREATER_THAN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("0>", 0x0000, (e) =>
        {
            int val1 = Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(val1 > 0 ? -1 : 0);
            Forth.NEXT();
        }));

        /// <summary>
        /// VALUE: CREATE makes the entry, then DOCOL LIT &lt;popped value&gt; EXIT is appended to
        /// the entry at LATEST, so running it pushes the value. TO relies on the literal being cell
        /// 2, which holds when these are the entry's first cells.
        /// </summary>
        public static Lazy<DictionaryEntry> VALUE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("VALUE", 0x0000, (e) =>
        {
            CREATE.Value.Invoke();
            Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("DOCOL"));
            Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("LIT"));
            Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.POP_P_STACK());
            Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("EXIT"));
        }));

        /// <summary>
        /// TO parses the next name with WORD and FIND and takes the cell left on top as the
        /// target's address. When compiling, it appends LIT &lt;address + 8&gt; and then !, so at
        /// run time the new value is stored two cells (8 bytes) into the target, which is the
        /// literal cell of a VALUE. When interpreting, it writes the next popped cell straight into
        /// cell 2 of the target.
        /// </summary>
        public static Lazy<DictionaryEntry> TO = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TO", 128, (e) =>
        {
            WORD.Value.Invoke();
            FIND.Value.Invoke();
            int val = Forth.POP_P_STACK();
            switch (Forth.STATE)
            {
                case Compilation.COMPILE_MODE:
                    {
                        Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("LIT"));
                        Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(val + 8);
                        Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(Forth.Locate("!"));
                        break;
                    }
                case Compilation.INTERPRET_MODE:
                    {
                        Forth.Dictionary[Forth.A2I(val)].Definition[2] = Forth.POP_P_STACK();
                        break;
                    }
            }
        }));

        /// <summary>
        /// Both cells are read as unsigned, so -1 compares as the largest value and -1 1 U&gt; is
        /// true.
        /// </summary>
        public static Lazy<DictionaryEntry> U_GREATER_THAN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("U>", 0x0000, (e) =>
        {
            UInt32 val2 = (UInt32)Forth.POP_P_STACK();
            UInt32 val1 = (UInt32)Forth.POP_P_STACK();
            Forth.PARAM_STACK.Push(val1 > val2 ? -1 : 0);
            Forth.NEXT();
        }));

        /// <summary>
        /// PICK: the stack array is ordered top first, so 0 PICK copies the top and 1 PICK the cell
        /// below it. An index beyond the depth, or a negative one, throws IndexOutOfRangeException
        /// from the array access.
        /// </summary>
        public static Lazy<DictionaryEntry> PICK = new Lazy<DictionaryEntry>(() => new DictionaryEntry("PICK", 0x0000, (e) =>
        {
            int Inner_u = Forth.POP_P_STACK();
            int[] flippedPStack = Forth.PARAM_STACK.ToArray();
            int inner1 = flippedPStack[Inner_u];
            Forth.PUSH_P_STACK(inner1);
        }));

        /// <summary>
        /// ROLL rebuilds the stack from the bottom up without the chosen cell, then pushes that
        /// cell on top. With 1 2 3 (3 on top), 2 ROLL leaves 2 3 1.
        /// </summary>
        public static Lazy<DictionaryEntry> ROLL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ROLL", 0x0000, (e) =>
        {
            int Inner_u = Forth.POP_P_STACK();
            int[] flippedPStack = Forth.PARAM_STACK.ToArray();
            int inner1 = flippedPStack[Inner_u];
            Forth.PARAM_STACK.Clear();
            for (int i = flippedPStack.Count() - 1; i >= 0; i--)
            {
                if (i != Inner_u)
                {
                    Forth.PUSH_P_STACK(flippedPStack[i]);
                }

            }
            Forth.PUSH_P_STACK(inner1);
        }));
        #endregion

        #region CoreExt
        /// <summary>
        /// SAVE-INPUT moves every pending input character onto the parameter stack and empties the
        /// input queue. The queue is walked in reverse, so the first pending character ends up just
        /// under the count, which is pushed last. Input "ab" leaves 'b' 'a' 2.
        /// </summary>
        public static Lazy<DictionaryEntry> SAVE_INPUT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SAVE-INPUT", 0x0000, (e) =>
        {
            int count = 0;
            foreach (char t in Forth.input.ToArray().Reverse())
            {
                Forth.PUSH_P_STACK(t);
                count++;
            }
            for (int i = 0; i < count; i++)
            {
                Forth.input.Dequeue();
            }
            Forth.PUSH_P_STACK(count);
        }));

        // Warning, Doesn't work in compiled mode. Seems like a terrible idea.
        public static Lazy<DictionaryEntry> RESTORE_INPUT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("RESTORE-INPUT", 0x0000, (e) =>
        {
            // RESTORE-INPUT pops the count, then pops characters and appends them to the input
            // queue. The first one popped is the first one saved, so 'b' 'a' 2 re-queues "ab". It
            // stops early if the stack runs out, then pushes 0 if every character was restored and
            // -1 otherwise.
            int count = Forth.POP_P_STACK();
            while (count > (int)0x0000_0000 && Forth.PARAM_STACK.Count > 0)
            {
                Forth.input.Enqueue((char)Forth.POP_P_STACK());
                count--;
            }
            Forth.PUSH_P_STACK(count == (int)0x0000_0000 ? 0 : -1);
        }));
        #endregion

        #region Common Extension

        /// <summary>
        /// ACCEPT pops the count, then the address, and stores one character per byte address until
        /// the count is reached or a CR or LF arrives. The line end is neither stored nor counted.
        /// A NUL from DoInputChar is skipped and the loop reads again. At the end the number of
        /// characters taken is pushed.
        /// </summary>
        public static Lazy<DictionaryEntry> ACCEPT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ACCEPT", 0x0000, (e) =>
        {
            //  Can't handle Del/Backspaces
            int Count = Forth.POP_P_STACK();
            int Address = Forth.POP_P_STACK();
            int BytesReadSoFar = 0;
            while (BytesReadSoFar < Count)
            {
                char res = Forth.DoInputChar(false);
                if (res == '\x0000')
                {
                    continue;
                }
                else
                {
                    if (res == '\x000d' || res == '\x000a')
                    {
                        break;
                    }
                    // A2M picks the memory region from the address. For definition memory the
                    // containing cell is read, the byte at Address mod 4 is replaced, and the cell
                    // is written back. For MEM_WRD the character goes into STRING_BUFFER. The
                    // other two regions only print a message, yet the character is still counted
                    // and the address advanced.
                    switch (Forth.A2M(Address))
                    {
                        // Memory Type 0x0
                        case Forth.MEM_DEF:
                            Int32ByteUnion _byte = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(Address)].Definition[Forth.A2D(Address)]);
                            _byte[Address % sizeof(int)] = (byte)res;
                            Forth.Dictionary[Forth.A2I(Address)].Definition[Forth.A2D(Address)] = _byte.iVal;
                            break;
                        // Memory Type 0x1
                        case Forth.MEM_RSP:
                            Forth.DoOutput($"MemoryType 1 Not Implemented", false);
                            break;
                        // Memory Type 0x2
                        case Forth.MEM_PRM:
                            Forth.DoOutput($"MemoryType 2 Not Implemented", false);
                            break;
                        // Memory Type 0x3
                        case Forth.MEM_WRD:
                            Forth.STRING_BUFFER[Forth.A2A(Address)] = res;
                            break;
                    }
                    Address++;
                    BytesReadSoFar++;
                }
            }
            Forth.PUSH_P_STACK(BytesReadSoFar);
        }));

        /// <summary>
        /// REFILL reads nothing; it pushes -1 if characters remain in the input queue and 0 if it
        /// is empty.
        /// </summary>
        public static Lazy<DictionaryEntry> REFILL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("REFILL", 0x0000, (e) =>
        {
            Forth.PUSH_P_STACK(Forth.input.Count > (int)0x0000_0000 ? -1 : 0);
        }));

        /// <summary>
        /// SPAN's cells are DOCOL, LIT &lt;address&gt;, BRANCH 12, LIT &lt;data&gt;, EXIT. The
        /// shift binds after the addition, so the address holds one past the current last entry's
        /// index in its upper 16 bits, with byte offset 24: cell 6, the data cell. BRANCH at cell 3
        /// jumps from its offset cell at 4 by three cells to EXIT at 7, so running SPAN only pushes
        /// that address. The address is only right if this entry becomes the next one in the
        /// dictionary.
        /// </summary>
        public static Lazy<DictionaryEntry> SPAN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SPAN", 0x0000, new int[] {
            Forth.Locate("DOCOL"),
            Forth.Locate("LIT"), (Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) + 1 << 4 * 4) | (3*4+4+4+4),
            Forth.Locate("BRANCH"), 12,
            Forth.Locate("LIT"),
            Forth.SPAN,
            Forth.Locate("EXIT")
        }));

        /// <summary>
        /// EXPECT clears Forth.SPAN, runs ACCEPT with the same address and count, and moves
        /// ACCEPT's result from the stack into Forth.SPAN, so nothing is left on the stack.
        /// </summary>
        public static Lazy<DictionaryEntry> EXPECT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EXPECT", 0x0000, (e) =>
        {
            Forth.SPAN = 0;
            Forth.Dictionary[Forth.LocateI("ACCEPT")].Invoke();
            Forth.SPAN = Forth.POP_P_STACK();
        }));

        public static Lazy<DictionaryEntry> SOURCE_ID = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SOURCE-ID", 0x0000, (e) =>
        {
            Forth.PUSH_P_STACK(0); // Kill me. 0 is a magic number in this context
        }));

        /// <summary>
        /// PARSE pops a delimiter character and appends input characters to STRING_BUFFER up to
        /// that delimiter, which is consumed but not stored. It pushes the start address, tagged
        /// with MEM_WRD, and the length. Delimiter ')' with input "abc) x" stores abc, pushes
        /// length 3 and leaves " x" unread. With no input available the length is 0.
        /// </summary>
        public static Lazy<DictionaryEntry> PARSE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("PARSE", 0x0000, (e) =>
        {
            int _ptr = Forth.STRING_BUFFER.Count;
            char c = (char)Forth.POP_P_STACK();
            if (Forth.DoInputAvailable())
            {
                char tc;
                do
                {
                    tc = Forth.DoInputChar(true);
                    if (tc != c)
                    {
                        Forth.STRING_BUFFER.Add(tc);
                    }
                }
                while (tc != c);
            }
            Forth.PARAM_STACK.Push(_ptr | Forth.MEM_WRD);
            Forth.PARAM_STACK.Push(Forth.STRING_BUFFER.Count - _ptr);
            Forth.NEXT();
            return;
        }));

        /// <summary>
        /// MARKER: CREATE makes the entry, then DOCOL LIT &lt;LATEST as it stands after CREATE&gt;
        /// (MARKER) EXIT is appended to the last dictionary entry. Running the marker therefore
        /// passes that captured address to (MARKER). As with ABORT", FindHidden is raised only
        /// around the (MARKER) lookup.
        /// </summary>
        public static Lazy<DictionaryEntry> MARKER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("MARKER", 0x0000, (e) =>
        {
            CREATE.Value.Invoke();
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
            Forth.Dictionary.Last().Definition.Add(Forth.LATEST);
            Forth.FindHidden = true;
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("(MARKER)"));
            Forth.FindHidden = false;
            Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
        }));

        /// <summary>
        /// (MARKER) turns the popped address into a dictionary index with A2I and hands it to
        /// ForgetMarker.
        /// </summary>
        public static Lazy<DictionaryEntry> PAREN_MARKER = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(MARKER)", 32, (e) =>
        {
            Forth.ForgetMarker(Forth.A2I(Forth.POP_P_STACK()));
        }));
        #endregion
    }
}
