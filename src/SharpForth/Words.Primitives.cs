/*
 * Defines built-in Forth words as lazily built DictionaryEntry values that work on the
 * interpreter's shared static state in Forth: the integer parameter stack, the floating-point
 * stack, the return stack, the Dictionary, STRING_BUFFER, STATE and BASE. Most entries wrap a C#
 * lambda that pops operands, pushes results and often ends by calling Forth.NEXT(). STATE, BASE,
 * ":" and ";" are instead threaded definitions: int arrays of dictionary addresses that
 * Forth.Locate resolves when the Lazy value is first read. Those named words must therefore
 * already be registered by then. Addresses carry a memory type, a dictionary index and a byte
 * offset, taken apart by A2M, A2I, A2D and A2A, and cells are four bytes wide.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpForth
{
    public static partial class Words
    {
        /// <summary>
        /// Hidden word that prints a readable form of one dictionary entry, whose address it pops
        /// from the parameter stack. It walks compiled cells and rebuilds source text such as ":
        /// NAME ... ;".
        /// </summary>
        public static readonly Lazy<DictionaryEntry> PAREN_SEE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("(SEE)", DictionaryEntry.F_HIDDEN, (DictionaryEntry e) =>
            {
                // A popped value of -1 prints nothing at all, not even the closing ";", and goes
                // straight on to NEXT.
                int word_idx = Forth.PARAM_STACK.Pop();
                if (word_idx == -1)
                {
                    Forth.NEXT();
                }
                else
                {
                    DictionaryEntry entry = Forth.Dictionary[Forth.A2I(word_idx)];
                    if (!entry.IsSharpCode)
                    {
                        int i = 0;
                        // Decoding happens only when the first cell resolves to DOCOL. A non-empty
                        // definition that starts with anything else, or an empty one, falls to the
                        // raw dump in the else branch.
                        if (entry.Definition.Count > 0 && Forth.Dictionary[Forth.A2I(entry.Definition[0])].Name.Equals(Words.DOCOL.Value.Name))
                        {
                            // Each branch below advances i past any operand cells it reads, and
                            // the shared i++ at the bottom steps to the next instruction. An
                            // operand reader must leave i on its last operand cell, not one past
                            // it.
                            while (i < entry.Definition.Count)
                            {
                                // a is the dictionary index that the cell's address refers to, and
                                // each case is chosen by comparing that entry's name.
                                int a = Forth.A2I(entry.Definition[i]);
                                if (Forth.Dictionary[a].Name.Equals(Words.DOCOL.Value.Name))
                                {
                                    // The leading DOCOL becomes the ": NAME" header, followed by
                                    // IMMEDIATE when the entry's F_IMMED bit is set.
                                    Forth.DoOutput(": {0} ", entry.Name);
                                    if ((entry.Flags & DictionaryEntry.F_IMMED) == DictionaryEntry.F_IMMED)
                                    {
                                        Forth.DoOutput("{0} ", "IMMEDIATE");
                                    }
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.LIT.Value.Name))
                                {
                                    // LIT is followed by one literal cell, printed in the current
                                    // BASE with a base prefix from NumericPrefix.
                                    i++;
                                    Forth.DecimalToBase(entry.Definition[i], Forth.BASE, out string string2);
                                    Forth.DoOutput("{0} ", Forth.NumericPrefix(string2, Forth.BASE));
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.EXIT.Value.Name))
                                {
                                    // The final cell's EXIT is left out because the ";" printed
                                    // after the loop stands for it. An EXIT anywhere earlier in
                                    // the body is printed by name.
                                    if (i != entry.Definition.Count - 1)
                                    {
                                        Forth.DoOutput("{0} ", Forth.Dictionary[a].Name);
                                    }
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.BRANCH.Value.Name))
                                {
                                    // Branch-type words carry one operand cell, the branch offset.
                                    // It is printed in parentheses after the name so the text
                                    // shows it as data, not a word.
                                    Forth.DoOutput("{0} ", Forth.Dictionary[a].Name);
                                    i++;
                                    Forth.DecimalToBase(entry.Definition[i], Forth.BASE, out string string4);
                                    Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(string4, Forth.BASE));
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.ZBRANCH.Value.Name))
                                {
                                    // Same layout as BRANCH: the name, then one offset cell shown
                                    // in parentheses.
                                    Forth.DoOutput("{0} ", Forth.Dictionary[a].Name);
                                    i++;
                                    Forth.DecimalToBase(entry.Definition[i], Forth.BASE, out string string6);
                                    Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(string6, Forth.BASE));
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.PAREN_LOOP.Value.Name))
                                {
                                    // Same single-operand layout as BRANCH.
                                    Forth.DoOutput("{0} ", Forth.Dictionary[a].Name);
                                    i++;
                                    Forth.DecimalToBase(entry.Definition[i], Forth.BASE, out string string8);
                                    Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(string8, Forth.BASE));
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.PAREN_PLUS_LOOP.Value.Name))
                                {
                                    // Same single-operand layout as BRANCH.
                                    Forth.DoOutput("{0} ", Forth.Dictionary[a].Name);
                                    i++;
                                    Forth.DecimalToBase(entry.Definition[i], Forth.BASE, out string string10);
                                    Forth.DoOutput("( {0} ) ", Forth.NumericPrefix(string10, Forth.BASE));
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.LITSTRING.Value.Name) || Forth.Dictionary[a].Name.Equals(Words.PAREN_ABORT_QUOTE.Value.Name))
                                {
                                    // Both string words share one layout: a length cell, then the
                                    // characters packed four to a cell. Only the opening text
                                    // differs.
                                    if (Forth.Dictionary[a].Name.Equals(Words.PAREN_ABORT_QUOTE.Value.Name))
                                    {
                                        Forth.DoOutput("ABORT\"", newline: false);
                                    }
                                    else
                                    {
                                        Forth.DoOutput("\"", newline: false);
                                    }
                                    i++;
                                    // num is the string length in characters. i then moves to the
                                    // first packed character cell.
                                    int num = entry.Definition[i];
                                    i++;
                                    for (int j = 0; j < num; j++)
                                    {
                                        // Character j lives in cell i + j/4 at byte j%4. For
                                        // example, j = 5 reads byte 1 of the second character
                                        // cell.
                                        using (Int32ByteUnion int32ByteUnion = new Int32ByteUnion(entry.Definition[i + (j >> 2)]))
                                        {
                                            Forth.DoOutput("{0}", (char)int32ByteUnion[j % 4]);
                                        }
                                    }
                                    // Moves i to the last character cell so the shared i++ lands
                                    // on the next instruction. For num = 5 that is i += 1, the
                                    // second of two cells. For num = 0, ((0+3)>>2)-1 = -1 moves i
                                    // back onto the length cell, and the i++ then steps to the
                                    // instruction after it.
                                    i += ((num + 3) >> 2) - 1;
                                    Forth.DoOutput("\" ", newline: false);
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.BRACKET_TICK.Value.Name))
                                {
                                    // The cell after ['] holds a word's address, which is printed
                                    // by that word's name, not as a number.
                                    i++;
                                    Forth.DoOutput("['] {0} ", Forth.Dictionary[Forth.A2I(entry.Definition[i])].Name);
                                }
                                else if (Forth.Dictionary[a].Name.Equals(Words.DATA_MARKER.Value.Name))
                                {
                                    // Everything after the data marker is raw data. This inner
                                    // loop consumes the definition to its end, so the outer loop
                                    // also stops.
                                    i++;
                                    Forth.DoOutput("[ ", newline: false);
                                    while (i < entry.Definition.Count)
                                    {
                                        Forth.DecimalToBase(entry.Definition[i++], Forth.BASE, out string string11);
                                        Forth.DoOutput("{0} ", Forth.NumericPrefix(string11, Forth.BASE));
                                    }
                                    Forth.DoOutput("] ", newline: false);
                                }
                                else
                                {
                                    // Any other cell is an ordinary word call, printed by name.
                                    Forth.DoOutput("{0} ", Forth.Dictionary[a].Name);
                                }
                                i++;
                            }
                        }
                        else
                        {
                            // Non-colon entries print every cell as a number in the current BASE,
                            // between brackets.
                            Forth.DoOutput("[ ", newline: false);
                            while (i < entry.Definition.Count)
                            {
                                Forth.DecimalToBase(entry.Definition[i++], Forth.BASE, out string string12);
                                Forth.DoOutput("{0} ", Forth.NumericPrefix(string12, Forth.BASE));
                            }
                            Forth.DoOutput("] ", newline: false);
                        }
                    }
                    else
                    {
                        // Entries implemented as C# lambdas have no cells to show, so only a
                        // placeholder is printed before the ";".
                        Forth.DoOutput("( {0} ) ", "C# Code");
                    }
                    Forth.DoOutput(";", newline: true);
                    Forth.NEXT();
                }
            })
        );

        /// <summary>
        /// Throws away whatever is still pending in Forth.input. It does not call Forth.NEXT().
        /// </summary>
        public static readonly Lazy<DictionaryEntry> FLUSH = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("FLUSH", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                Forth.input.Clear();
            })
        );

        public static readonly Lazy<DictionaryEntry> ELAPSED = new Lazy<DictionaryEntry>
        (

            () => new DictionaryEntry("ELAPSED", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // DateTime ticks are 100 ns, so dividing by TicksPerMillisecond (10,000) gives
                // milliseconds. For example, a difference of 25,000,000 ticks pushes 2500.
                Forth.PUSH_P_STACK((int)((DateTime.Now.Ticks - Forth.START_TICKS) / TimeSpan.TicksPerMillisecond));
            })
        );

        public static readonly Lazy<DictionaryEntry> TERM_WIDTH = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("TERM-WIDTH", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Pushes the terminal width kept by Forth onto the parameter stack.
                Forth.PUSH_P_STACK(Forth.TerminalWidth);
            })
        );

        public static readonly Lazy<DictionaryEntry> TERM_HEIGHT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("TERM-HEIGHT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Pushes the terminal height kept by Forth onto the parameter stack.
                Forth.PUSH_P_STACK(Forth.TerminalHeight);
            })
        );

        public static readonly Lazy<DictionaryEntry> SLASHF = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("/F", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Pushes the size of one float-stack element in bytes, which is 8 for a double.
                Forth.PUSH_P_STACK(sizeof(double));
            })
        );

        public static readonly Lazy<DictionaryEntry> FDEPTH = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("FDEPTH", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // The float stack's depth is pushed onto the integer parameter stack, not the
                // float stack.
                Forth.PUSH_P_STACK(Forth.FPARAM_STACK.Count);
            })
        );

        public static readonly Lazy<DictionaryEntry> FCLEAR = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("FCLEAR", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Discards every entry on the float stack.
                Forth.FPARAM_STACK.Clear();
            })
        );

        public static readonly Lazy<DictionaryEntry> FLOAT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("FLOAT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Moves the top integer onto the float stack as a double, for example 3 becomes
                // 3.0.
                Forth.PUSH_F_STACK(Forth.POP_P_STACK());
            })
        );

        public static readonly Lazy<DictionaryEntry> FIX = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("FIX", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Math.Round here uses banker's rounding, so 2.5 gives 2 and 3.5 gives 4.
                Forth.PUSH_P_STACK((int)Math.Round(Forth.POP_F_STACK()));
            })
        );

        public static readonly Lazy<DictionaryEntry> INT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("INT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Floors toward negative infinity, so -1.5 gives -2 and 1.9 gives 1.
                Forth.PUSH_P_STACK((int)Math.Floor(Forth.POP_F_STACK()));
            })
        );

        public static readonly Lazy<DictionaryEntry> FDOT = new Lazy<DictionaryEntry>
        (

            () => new DictionaryEntry("F.", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // The "F" format gives the current culture's default number of decimals, typically
                // two, so 3.14159 prints "3.14" followed by a space.
                Forth.DoOutput(String.Format("{0} ", Forth.POP_F_STACK().ToString("F")), false);
            })
        );

        public static readonly Lazy<DictionaryEntry> FADD = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("F+", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // n1 is the top of the float stack and n2 the value below it. Each float operator
                // computes n2 op n1, matching the order in which the values were pushed.
                double n1 = Forth.POP_F_STACK();
                double n2 = Forth.POP_F_STACK();
                Forth.PUSH_F_STACK(n2 + n1);
            })
        );

        public static readonly Lazy<DictionaryEntry> FSUB = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("F-", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                double n1 = Forth.POP_F_STACK();
                double n2 = Forth.POP_F_STACK();
                // With 7.0 pushed and then 2.0, the result is 7 - 2 = 5.
                Forth.PUSH_F_STACK(n2 - n1);
            })
        );

        public static readonly Lazy<DictionaryEntry> FMUL = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("F*", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                double n1 = Forth.POP_F_STACK();
                double n2 = Forth.POP_F_STACK();
                Forth.PUSH_F_STACK(n2 * n1);
            })
        );

        public static readonly Lazy<DictionaryEntry> FDIV = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("F/", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                double n1 = Forth.POP_F_STACK();
                double n2 = Forth.POP_F_STACK();
                // Double division does not throw. Dividing 1.0 by 0.0 pushes positive infinity,
                // and 0.0 by 0.0 pushes NaN.
                Forth.PUSH_F_STACK(n2 / n1);
            })
        );

        public static readonly Lazy<DictionaryEntry> FEXP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("F**", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                double n1 = Forth.POP_F_STACK();
                double n2 = Forth.POP_F_STACK();
                // n2 is the base and n1 the exponent, so pushing 2.0 and then 3.0 yields 8.0.
                Forth.PUSH_F_STACK(Math.Pow(n2, n1));
            })
        );

        public static readonly Lazy<DictionaryEntry> DROP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("DROP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // The popped value is discarded.
                int n1 = Forth.POP_P_STACK();
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> SWAP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("SWAP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // ( a b -- b a ): n1 = b, n2 = a. b is pushed first, so a ends on top.
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(n1);
                Forth.PARAM_STACK.Push(n2);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> DUP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("DUP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Peek copies the top without removing it, so the stack must already hold at least
                // one item.
                int num = Forth.PARAM_STACK.Peek();
                Forth.PARAM_STACK.Push(num);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> OVER = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("OVER", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // ( a b -- a b a ): b is popped, a is read in place, then b and a are pushed back.
                int n1 = Forth.POP_P_STACK();
                int num = Forth.PARAM_STACK.Peek();
                Forth.PARAM_STACK.Push(n1);
                Forth.PARAM_STACK.Push(num);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> ROT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("ROT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // ( a b c -- b c a ): n1 = c, n2 = b, n3 = a are pushed back as b, c, a, bringing
                // the third item to the top.
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                int n3 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(n2);
                Forth.PARAM_STACK.Push(n1);
                Forth.PARAM_STACK.Push(n3);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> TWO_DROP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("2DROP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Discards the top two items.
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> TWO_DUP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("2DUP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // ( a b -- a b a b ): the pair is pushed back twice in its original order.
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(n2);
                Forth.PARAM_STACK.Push(n1);
                Forth.PARAM_STACK.Push(n2);
                Forth.PARAM_STACK.Push(n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> TWO_SWAP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("2SWAP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // ( a b c d -- c d a b ): n1..n4 = d, c, b, a are pushed back as c, d, a, b,
                // swapping the two pairs.
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                int n3 = Forth.POP_P_STACK();
                int n4 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(n2);
                Forth.PARAM_STACK.Push(n1);
                Forth.PARAM_STACK.Push(n4);
                Forth.PARAM_STACK.Push(n3);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> QDUP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("?DUP", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // A zero on top is left as a single zero. Any non-zero value is duplicated.
                int num = Forth.PARAM_STACK.Peek();
                if (num != 0)
                {
                    Forth.PARAM_STACK.Push(num);
                }
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> ADD1 = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("1+", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Adds one to the top value.
                int item = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(item + 1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> SUB1 = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("1-", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int item = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(item - 1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> ADD = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("+", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // n2 is the deeper operand. Each integer operator computes n2 op n1, so 10 3 gives
                // 13 here and 7 for "-".
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(n2 + n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> SUB = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("-", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                Forth.PARAM_STACK.Push(n2 - n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> MUL = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("*", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // Multiplies the top two values.
                Forth.PARAM_STACK.Push(n2 * n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> DIVMOD = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("/MOD", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Math.DivRem truncates toward zero. For 7 2 it pushes remainder 1, then quotient
                // 3, so the quotient is on top. For -7 2 it pushes -1, then -3. A zero divisor
                // makes Math.DivRem throw DivideByZeroException.
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                int n3 = 0;
                int num = Math.DivRem(n2, n1, out n3);
                Forth.PARAM_STACK.Push(n3);
                Forth.PARAM_STACK.Push(num);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> EQUAL = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("=", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // Comparison words push -1 (all bits set) for true and 0 for false, so the results
                // can be combined with AND, OR and XOR.
                Forth.PARAM_STACK.Push((n2 == n1) ? -1 : 0);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> LESSTHAN = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("<", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // n2 < n1 compares in push order: 2 5 gives -1, and 5 2 gives 0.
                Forth.PARAM_STACK.Push((n2 < n1) ? -1 : 0);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> GREATTHAN = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry(">", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // Signed comparison: -1 0 gives 0, and 0 -1 gives -1.
                Forth.PARAM_STACK.Push((n2 > n1) ? -1 : 0);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> ZERO_EQL = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("0=", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int num = Forth.POP_P_STACK();
                // Pushes -1 only for an exact zero.
                Forth.PARAM_STACK.Push((num == 0) ? -1 : 0);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> ZERO_LST = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("0<", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int num = Forth.POP_P_STACK();
                // Signed test: pushes -1 for any negative value.
                Forth.PARAM_STACK.Push((num < 0) ? -1 : 0);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> AND = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("AND", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // Bitwise AND. On the -1/0 flags it acts as logical AND.
                Forth.PARAM_STACK.Push(n2 & n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> OR = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("OR", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // Bitwise OR of the top two values.
                Forth.PARAM_STACK.Push(n2 | n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> XOR = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("XOR", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int n1 = Forth.POP_P_STACK();
                int n2 = Forth.POP_P_STACK();
                // Bitwise XOR of the top two values.
                Forth.PARAM_STACK.Push(n2 ^ n1);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> INVERT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("INVERT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int num = Forth.POP_P_STACK();
                // XOR with -1 flips every bit, like ~num. 0 becomes -1 and 5 becomes -6, so it
                // also turns a true flag into false.
                Forth.PARAM_STACK.Push(num ^ -1);
                Forth.NEXT();
            })
        );

        /// <summary>
        /// The action body is empty. "(SEE)" recognizes this entry by name as the end of a
        /// definition, and ";" compiles its address as a definition's last cell.
        /// </summary>
        public static readonly Lazy<DictionaryEntry> EXIT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("EXIT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
            })
        );

        public static readonly Lazy<DictionaryEntry> WRITEP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("!", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // The stack must hold ( value addr ) with the address on top, so the address is
                // popped first.
                int addr = Forth.POP_P_STACK();
                int value = Forth.POP_P_STACK();
                // A2M gives the address's memory type, which picks the region written to.
                switch (Forth.A2M(addr))
                {
                    case Forth.MEM_DEF: // Compiled Memory
                        // Compiled memory: A2I selects the dictionary entry and A2D the cell
                        // within its Definition list.
                        Forth.Dictionary[Forth.A2I(addr)].Definition[Forth.A2D(addr)] = value;
                        break;
                    case Forth.MEM_RSP:
                        // Types 1 and 2 only print a message. The popped value is dropped and
                        // nothing is stored. A type matching no case is also silently ignored.
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD: // String Memory
                        // String memory holds chars, so only the low 16 bits of value are kept.
                        Forth.STRING_BUFFER[Forth.A2A(addr)] = (char)(value);
                        break;
                }
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> READP = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("@", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int addr = Forth.POP_P_STACK();
                // val stays 0 for the unimplemented memory types, so they read as zero after
                // printing their message.
                int val = 0;
                switch (Forth.A2M(addr))
                {
                    case Forth.MEM_DEF: // Compiled Memory
                        val = Forth.Dictionary[Forth.A2I(addr)].Definition[Forth.A2D(addr)];
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD: // String Memory
                        val = Forth.STRING_BUFFER[Forth.A2A(addr)];
                        break;
                }
                Forth.PARAM_STACK.Push(val);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> PLUSSTORE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("+!", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Same operand order and memory dispatch as "!", but it adds val to the cell
                // instead of replacing it.
                int addr = Forth.POP_P_STACK();
                int val = Forth.POP_P_STACK();
                switch (Forth.A2M(addr))
                {
                    case Forth.MEM_DEF: // Compiled Memory
                        Forth.Dictionary[Forth.A2I(addr)].Definition[Forth.A2D(addr)] += val;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD: // String Memory
                        Forth.STRING_BUFFER[Forth.A2A(addr)] += (char)(val);
                        break;
                }
                Forth.NEXT();
            })
        );

        /// <summary>
        /// Threaded definition acting as a variable. LIT pushes an address built from this entry's
        /// expected index and byte offset 24, which is cell 6 (24 / 4). Cell 6 holds the value,
        /// seeded from Forth.STATE when the Lazy is created. The index is one past the current last
        /// entry, so it is correct only if this entry is appended to the dictionary next. The
        /// BRANCH operand 12 spans three four-byte cells.
        /// </summary>
        public static readonly Lazy<DictionaryEntry> STATE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("STATE", DictionaryEntry.F_NONE, new int[]
            {
                Forth.Locate("DOCOL"),
                Forth.Locate("LIT"),
                ((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) + 1) << 16) + 24,
                Forth.Locate("BRANCH"), 12,
                Forth.Locate("LIT"),
                Forth.STATE,
                Forth.Locate("EXIT")
            })
        );

        public static readonly Lazy<DictionaryEntry> DOT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry(".", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // An empty stack prints an error line instead of popping.
                if (Forth.PARAM_STACK.Count != 0)
                {
                    // The number is printed only when DecimalToBase reports success. Otherwise the
                    // value is popped and nothing is shown.
                    if (Forth.DecimalToBase(Forth.POP_P_STACK(), Forth.BASE, out string num))
                    {
                        Forth.DoOutput("{0} ", num);
                    }
                }
                else
                {
                    Forth.DoOutput(Forth.ErrorMarker + "Cannot Pop from Empty Parameter Stack.", true);
                }
            })
        );

        /// <summary>
        /// Same layout as STATE: cell 6, at byte offset 24, holds the number base, seeded from
        /// Forth.BASE when the Lazy is created.
        /// </summary>
        public static readonly Lazy<DictionaryEntry> BASE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("BASE", DictionaryEntry.F_NONE, new int[]
            {
                Forth.Locate("DOCOL"),
                Forth.Locate("LIT"),
                ((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) + 1) << 16) + 24,
                Forth.Locate("BRANCH"), 12,
                Forth.Locate("LIT"),
                Forth.BASE,
                Forth.Locate("EXIT")
            })
        );

        public static readonly Lazy<DictionaryEntry> PUSHR = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry(">R", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Moves the top parameter onto the return stack.
                int val = Forth.POP_P_STACK();
                Forth.PUSH_R_STACK(val);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> POPR = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("R>", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Moves the top return-stack value back onto the parameter stack.
                int val = Forth.POP_R_STACK();
                Forth.PARAM_STACK.Push(val);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> RFETCH = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("R@", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Copies the top of the return stack without consuming it: it is popped, pushed
                // back, and then also pushed onto the parameter stack.
                int val = Forth.POP_R_STACK();
                Forth.PUSH_R_STACK(val);
                Forth.PUSH_P_STACK(val);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> KEY = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("KEY", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // DoInputChar returning 0 means no character was read, so it is retried. Only the
                // first non-zero character is pushed, as its code.
                char input = '\0';
                do
                {
                    input = Forth.DoInputChar(true);
                    if (input != 0)
                        Forth.PARAM_STACK.Push((int)input);
                } while (input == 0);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> EMIT = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("EMIT", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                int param = Forth.POP_P_STACK();
                // The value is cast to char, keeping only its low 16 bits, and written with no
                // trailing space.
                Forth.DoOutput(String.Format("{0}", ((char)(param)).ToString() ?? ""), false);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> WORD = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("WORD", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // The word is appended to the end of STRING_BUFFER, so its address is the buffer's
                // length before any characters are added.
                int addr = Forth.STRING_BUFFER.Count;
                char c = Forth.DoInputChar(true);
                // Skips leading whitespace and NUL characters before the word starts.
                while (Char.IsWhiteSpace(c) || c == 0 || c == '\t' || c == '\r' || c == '\n')
                {
                    c = Forth.DoInputChar(true);
                }
                do
                {
                    // A backslash begins a comment that runs to the end of the line. After it,
                    // whitespace is skipped again, stopping early with '\0' when input runs out.
                    // The outer loop repeats if the next line also starts with a backslash.
                    if (c == '\\')
                    {
                        while (c != '\n')
                        {
                            c = Forth.DoInputChar(true);
                        }
                        c = Forth.DoInputChar(true);
                        while (Char.IsWhiteSpace(c) || c == 0 || c == '\t' || c == '\r' || c == '\n')
                        {
                            if (!Forth.DoInputAvailable())
                            {
                                c = '\0';
                                break;
                            }
                            c = Forth.DoInputChar(true);
                        }
                    }
                } while (c == '\\');
                // Collects characters until whitespace, a NUL or the end of available input. With
                // input "DUP 2", the characters D, U and P are added and the space stops the loop.
                while (Forth.DoInputAvailable() && !Char.IsWhiteSpace(c) && c != 0)
                {
                    Forth.STRING_BUFFER.Add(c);
                    c = Forth.DoInputChar(true);
                }
                // Result is ( addr len ): the buffer offset tagged with MEM_WRD so "@" and "!"
                // treat it as string memory, then the length (3 for "DUP").
                Forth.PARAM_STACK.Push(addr | Forth.MEM_WRD);
                Forth.PARAM_STACK.Push(Forth.STRING_BUFFER.Count - addr);
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> FIND = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("FIND", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Takes the ( addr len ) pair in the order WORD leaves it, so the length is popped
                // first.
                int len = Forth.POP_P_STACK();
                // The address is masked with Forth.MTM before the name is read back with
                // FetchWord.
                int addr = Forth.POP_P_STACK() & Forth.MTM;
                // A zero or negative length skips the lookup and pushes 0.
                if (len > 0)
                {
                    Forth.PARAM_STACK.Push(Forth.Locate(Forth.FetchWord(addr, len, false)));
                }
                else
                {
                    Forth.PARAM_STACK.Push(0);
                }
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> IMMEDIATE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("IMMEDIATE", DictionaryEntry.F_IMMED, (DictionaryEntry e) =>
            {
                // Toggles the immediate flag of the entry LATEST points at, so calling it twice on
                // the same word clears the flag again. The entry itself is marked F_IMMED.
                Forth.Dictionary[Forth.A2I(Forth.LATEST)].ToggleImmed();
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> CREATE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("CREATE", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // WORD reads the next name and leaves ( addr len ) on the stack, which
                // PAREN_CREATE then consumes. Both are invoked directly, and this word does not
                // call NEXT itself.
                Words.WORD.Value.Invoke();
                Words.PAREN_CREATE.Value.Invoke();
            })
        );

        public static readonly Lazy<DictionaryEntry> COMMA = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry(",", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Appends one cell to the last dictionary entry and recomputes DP from LATEST.
                int param = Forth.POP_P_STACK();
                Forth.Dictionary.Last().Definition.Add(param);
                // Cells are four bytes, so DP is LATEST plus Count*4. A definition holding 3 cells
                // puts DP 12 bytes past LATEST. This assumes the last dictionary entry is the one
                // LATEST names.
                Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
            })
        );

        public static readonly Lazy<DictionaryEntry> INSTATE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("[", DictionaryEntry.F_IMMED, (DictionaryEntry e) =>
            {
                // Immediate, so it can switch back to interpreting in the middle of a definition.
                Forth.STATE = Forth.IMMEDIATE_MODE;
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> OUTSTATE = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("]", DictionaryEntry.F_NONE, (DictionaryEntry e) =>
            {
                // Sets the compiling state, so the following words are compiled rather than run.
                Forth.STATE = Forth.COMPILE_MODE;
                Forth.NEXT();
            })
        );

        public static readonly Lazy<DictionaryEntry> BRACKET_TICK = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry("[']", DictionaryEntry.F_IMMED, (DictionaryEntry e) =>
            {
                // Reads the next word and looks it up, which leaves its address on the parameter
                // stack.
                Words.WORD.Value.Invoke();
                Words.FIND.Value.Invoke();
                switch (Forth.STATE)
                {
                    case Forth.COMPILE_MODE: // Compile
                        // While compiling, LIT plus the found address are appended to the last
                        // definition, so the address is pushed when that definition runs.
                        Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                        Forth.Dictionary.Last().Definition.Add(Forth.POP_P_STACK());
                        break;
                    case Forth.IMMEDIATE_MODE: // Interpret
                        // While interpreting, the pop and re-push leave the found address on the
                        // stack unchanged.
                        Forth.PARAM_STACK.Push(Forth.PARAM_STACK.Pop());
                        break;
                }
                Forth.NEXT();
            })
        );

        /// <summary>
        /// Threaded ":" word. CREATE reads the name and builds the entry, "LIT DOCOL ," makes DOCOL
        /// its first cell, "LATEST @ HIDDEN" passes the new entry to HIDDEN, and "]" switches to
        /// compile mode for the body.
        /// </summary>
        public static readonly Lazy<DictionaryEntry> COLON = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry(":", DictionaryEntry.F_NONE, new int[]
            {
                Forth.Locate("DOCOL"),
                Forth.Locate("CREATE"),
                Forth.Locate("LIT"),
                Forth.Locate("DOCOL"),
                Forth.Locate(","),
                Forth.Locate("LATEST"),
                Forth.Locate("@"),
                Forth.Locate("HIDDEN"),
                Forth.Locate("]"),
                Forth.Locate("EXIT")
            })
        );

        /// <summary>
        /// Immediate, so it runs while a definition is being compiled. It appends EXIT via "LIT
        /// EXIT ,", calls HIDDEN on the latest entry a second time to match ":", and "[" returns to
        /// interpret mode.
        /// </summary>
        public static readonly Lazy<DictionaryEntry> SEMICOLON = new Lazy<DictionaryEntry>
        (
            () => new DictionaryEntry(";", DictionaryEntry.F_IMMED, new int[]
            {
                Forth.Locate("DOCOL"),
                Forth.Locate("LIT"),
                Forth.Locate("EXIT"),
                Forth.Locate(","),
                Forth.Locate("LATEST"),
                Forth.Locate("@"),
                Forth.Locate("HIDDEN"),
                Forth.Locate("["),
                Forth.Locate("EXIT")
            })
        );

    }
}
