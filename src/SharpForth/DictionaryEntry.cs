/*
 * Represents one word of the Forth dictionary, held either as a C# delegate or as a list of
 * integer cells, and runs it. Invoke is the entry point: when tracing is on it prints the
 * parameter stack before and after, then calls the delegate or hands over to Execute. Execute is
 * an inner interpreter over the cells. It pushes this word's address on the return stack and walks
 * the cells. Literals, strings, branches, loops, DOES>, SEE and (ABORT") are handled inline, and
 * any other cell goes to the referenced entry's Invoke. The return-stack entry is popped when the
 * walk ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SharpForth
{
    /// <summary>
    /// A dictionary word. Cells in Definition carry a dictionary index in their upper 16 bits,
    /// which Execute decodes with a right shift by 16. Cells that follow a control word, such as a
    /// literal or a branch offset, hold raw values instead.
    /// </summary>
    public class DictionaryEntry
    {
        /// <summary>
        /// Bit masks for Flags, taken from the Forth class; ToggleHide and ToggleImmed flip
        /// F_HIDDEN and F_IMMED with XOR.
        /// </summary>
        internal const int F_NONE = Forth.FORTH_NONE_MASK;
        internal const int F_HIDDEN = Forth.FORTH_HIDDEN_MASK;
        internal const int F_IMMED = Forth.FORTH_IMMED_MASK;

        /// <summary>
        /// Signature for words implemented in C#; the entry passes itself as the argument when it
        /// runs the code.
        /// </summary>
        public delegate void DictionaryEntryDelegate(DictionaryEntry self);
        public event DictionaryEntryDelegate SharpCode;

        public string Name
        {
            get; private set;
        }
        /// <summary>
        /// The setter is private, but the list itself is handed out and changed in place by other
        /// words such as DOES&gt;, ABORT", VALUE and MARKER.
        /// </summary>
        public List<int> Definition
        {
            get; private set;
        }
        public int Flags
        {
            get; private set;
        }
        /// <summary>
        /// Any cell at all makes a word Forth code. IsSharpCode is checked first in Invoke and
        /// ToString, so an entry with both is treated as C#.
        /// </summary>
        public bool IsForthCode
        {
            get { return Definition.Count != 0; }
        }

        public bool IsSharpCode
        {
            get { return SharpCode != null; }
        }
        

        /// <summary>
        /// Starts with an empty name, zero flags and an empty cell list, so IsForthCode and
        /// IsSharpCode are both false until cells or a delegate are added.
        /// </summary>
        public DictionaryEntry()
        {
            Name = String.Empty;
            Flags = 0;
            Definition = new List<int>();
        }

        public DictionaryEntry(String Name, int Flags) :
            this()
        {
            this.Name = Name;
            this.Flags = Flags;
        }

        /// <summary>
        /// Copies the given cells into the entry's own list, so later changes to the array do not
        /// reach the definition.
        /// </summary>
        public DictionaryEntry(String Name, int Flags, int[] Definition) :
            this(Name, Flags)
        {
            foreach (int entry in Definition)
            {
                this.Definition.Add(entry);
            }
        }

        /// <summary>
        /// Subscribes the given delegate to SharpCode; passing null leaves the event null, so
        /// IsSharpCode stays false.
        /// </summary>
        public DictionaryEntry(String Name, int Flags, DictionaryEntryDelegate SharpCode) :
            this(Name, Flags)
        {
            this.SharpCode += SharpCode;
        }

        /// <summary>
        /// The new entry gets the same Definition list object as previousEntry, so cells added
        /// through either are seen by both. The delegate reference is copied, so later
        /// subscriptions on one entry do not change the other.
        /// </summary>
        public DictionaryEntry(DictionaryEntry previousEntry)
        {
            Name = previousEntry.Name;
            Definition = previousEntry.Definition;
            Flags = previousEntry.Flags;
            SharpCode = previousEntry.SharpCode;
        }

        /// <summary>
        /// Runs the word and, when Forth.TRACE is on, prints an indented trace. The stack text is
        /// captured before the word runs and lists cells bottom to top by reversing the array. The
        /// closing line therefore reads like a stack comment, e.g. ( 2, 3 -- 5 ) after adding 2 and
        /// 3.
        /// </summary>
        public void Invoke()
        {
            string preMessage = String.Empty;
            bool traceOn = Forth.TRACE;
            if (traceOn)
            {
                Debug.Indent();
            }
            string restOfMessage = 
                traceOn ?
                    String.Format("( {0}", String.Join(", ", Forth.PARAM_STACK.ToArray().Reverse()))
                    : String.Empty;

            if (IsSharpCode)
            {
                if (traceOn)
                {
                    preMessage = String.Format("{0}.Invoke() ", Name.PadLeft(16));
                    // The pad width shrinks as the indentation grows. Math.Max keeps it from going
                    // negative, which PadRight would reject with an exception.
                    preMessage = preMessage.PadRight(Math.Max(0, 80 - Debug.IndentLevel * Debug.IndentSize - preMessage.Length));
                    preMessage += restOfMessage;
                    // With an empty stack the opening "( " is closed by a bare ")", giving "( )";
                    // otherwise " )" is added, e.g. "( 1, 2 )".
                    preMessage += Forth.PARAM_STACK.Count == 0 ? " )".Trim() : " )";
                    Debug.Print(preMessage);
                }
                SharpCode.Invoke(this);
            }
            else if (IsForthCode || Definition.Count == 0)
            {
                if (traceOn)
                {
                    preMessage = String.Format("{0}.Execute()", Name.PadLeft(16));
                    preMessage = preMessage.PadRight(Math.Max(0, 80 - Debug.IndentLevel * Debug.IndentSize - preMessage.Length));
                    preMessage += restOfMessage;
                    preMessage += Forth.PARAM_STACK.Count == 0 ? " )".Trim() : " )";
                    Debug.Print(preMessage);
                }
                Execute();
            }
            if (traceOn)
            {
                // After the word has run, the closing line repeats the earlier stack text and
                // appends the current stack after "--". Unindent balances the Indent done at the
                // start.
                string preMessage2 = String.Format("{0}        ->", Name.PadLeft(16));
                preMessage2 = preMessage2.PadRight(Math.Max(0, 80 - Debug.IndentLevel * Debug.IndentSize - preMessage2.Length));
                preMessage2 += restOfMessage;
                string postMessage = Forth.PARAM_STACK.Count == 0 ? String.Empty : (" " + String.Join(", ", Forth.PARAM_STACK.ToArray().Reverse()));
                Debug.Print(String.Format("{0} --{1} )", preMessage2, postMessage));
                Debug.Unindent();
            }
        }

        /// <summary>
        /// XOR flips the hidden bit, so two calls restore the original flags.
        /// </summary>
        public void ToggleHide()
        {
            Flags ^= F_HIDDEN;
        }

        /// <summary>
        /// Formats the entry as its dictionary position, name and flags. Delegate words add "C#"
        /// and Forth words add their cells, comma-separated.
        /// </summary>
        public override string ToString()
        {
            if (IsSharpCode)
            {
                return String.Format("{0} {1} {2} {3}", Forth.Dictionary.IndexOf(this), Name, Flags, "C#");
            }
            else if (IsForthCode)
            {
                return String.Format("{0} {1} {2} {3}", Forth.Dictionary.IndexOf(this), Name, Flags, String.Join(", ", Definition.ToArray()));
            }
            return String.Format("{0} {1} {2}", Forth.Dictionary.IndexOf(this), Name, Flags);
        }

        internal void ToggleImmed()
        {
            Flags ^= F_IMMED;
        }

        /// <summary>
        /// Inner interpreter for Forth words. Control words are recognised by comparing the
        /// referenced entry's name with the names of the built-in entries. They are handled here
        /// instead of being invoked because they read or move Cursor over the cells after them. A
        /// word whose first cell is not DOCOL only pushes its own located value.
        /// </summary>
        private void Execute()
        {
            if (SharpCode != null)
            {
                SharpCode.Invoke(this);
            }
            else
            {
                // The word's own address stays on the return stack while its cells run and is
                // popped after the walk.
                Forth.PUSH_R_STACK(Forth.I2A(Forth.Dictionary.IndexOf(this)));
                int Cursor = 0;
                if (!(Definition.Count == 0) && Definition[Cursor] == Forth.Locate(Words.DOCOL.Value.Name))
                {
                    while (Cursor < Definition.Count)
                    {
                        // The upper 16 bits of the cell select the dictionary entry.
                        int index = Definition[Cursor] >> 16;
                        if (Forth.Dictionary[index].Name.Equals(Words.LIT.Value.Name))
                        {
                            // LIT: the next cell is a raw number pushed as is, and Cursor ends on
                            // the cell after it.
                            Cursor++;
                            Forth.PARAM_STACK.Push(Definition[Cursor++]);
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.DOCOL.Value.Name))
                        {
                            Cursor++;
                            continue;
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.LITSTRING.Value.Name))
                        {
                            // LITSTRING: the next cell holds the byte length, and the string bytes
                            // follow, packed four per cell. The pushed address has this word's
                            // index in the upper 16 bits and the byte offset of the first data
                            // cell below. The length is rounded up to whole cells to skip the
                            // data. Length 5 rounds to 8, so Cursor moves from the length cell
                            // over 2 data cells, then one more onto the next instruction.
                            Cursor++;
                            int nextDef = Definition[Cursor];
                            Forth.PARAM_STACK.Push((Forth.Dictionary.IndexOf(this) << 16) | ((Cursor + 1) << 2));
                            Forth.PARAM_STACK.Push(nextDef);
                            nextDef = (nextDef + 3) & unchecked((int)0xFFFFFFFC);
                            Cursor += nextDef / 4;
                            Cursor++;
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.PAREN_ABORT_QUOTE.Value.Name))
                        {
                            // (ABORT"): the next cell is the character count, and the text
                            // follows, four bytes per cell. Cursor moves onto a new data cell
                            // before bytes 0, 4, 8 and so on. For a count of 5 it stops on the
                            // second data cell, and the increment after the check steps past it. A
                            // count of 0 leaves Cursor on the count cell.
                            Cursor++;
                            int l = Definition[Cursor]; // Don't need it if we have a \0
                            string errMsg = string.Empty;

                            Int32ByteUnion cell = new Int32ByteUnion(0x0000_0000);
                            for (int j = 0; j < l; j++)
                            {
                                if (j % 4 == 0)
                                {
                                    Cursor++;
                                }
                                cell.iVal = Definition[Cursor];
                                errMsg += ((char)cell[j % 4]).ToString();

                            }
                            // The flag is popped only after the text has been read. A nonzero flag
                            // aborts with the flag itself as the code; zero carries on after the
                            // text.
                            int test = Forth.POP_P_STACK();
                            if (test != 0)
                            {
                                throw new AbortException(test, errMsg);
                            }
                            Cursor++;
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.BRANCH.Value.Name))
                        {
                            // BRANCH: the next cell is a byte offset relative to that offset cell,
                            // converted to cells by the shift; an offset of 12 lands three cells
                            // past it.
                            Cursor++;
                            int branchAdr = Definition[Cursor];
                            Cursor += branchAdr >> 2; 
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.ZBRANCH.Value.Name))
                        {
                            // 0BRANCH pops its flag first. Zero takes the branch the same way as
                            // BRANCH; nonzero only steps past the offset cell.
                            int test = Forth.POP_P_STACK();
                            Cursor++;
                            int branchAdr = Definition[Cursor];
                            if (test == 0)
                            {
                                Cursor += branchAdr >> 2; 
                            }
                            else
                            {
                                Cursor++;
                            }
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.EXIT.Value.Name))
                        {
                            break; // goto return stack
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.DOES.Value.Name))
                        {
                            // DOES>: instead of running on, this patches the most recently added
                            // dictionary entry. The cells between DOES> and the last cell of this
                            // definition are copied out.
                            Cursor++;
                            // The CREATEd word becomes DOCOL LIT <data> <code after DOES>> EXIT DATA-MARKER <data>.
                            List<int> created = Forth.Dictionary.Last().Definition;
                            List<int> code = Definition.GetRange(Cursor, Definition.Count - 1 - Cursor);
                            // If the target does not yet start with DOCOL, a five-cell prefix is
                            // put in front of its data. The literal is the entry's address plus 20
                            // bytes, which is where the old data begins after those five cells.
                            if (created.Count == 0 || created[0] != Forth.Locate("DOCOL"))
                            {
                                created.InsertRange(0, new[] { Forth.Locate("DOCOL"), Forth.Locate("LIT"), Forth.I2A(Forth.Dictionary.Count - 1) + 20, Forth.Locate("EXIT"), Forth.Locate("DATA-MARKER") });
                            }
                            // The copied code goes after DOCOL LIT <address>, which shifts the
                            // data further right, so the literal is raised by four bytes per
                            // inserted cell; two inserted cells add 8. The break means the cells
                            // after DOES> are not run by the defining word.
                            created.InsertRange(3, code);
                            created[2] += code.Count << 2;
                            break;
                        }
                        else if(Forth.Dictionary[index].Name.Equals(Words.SEE.Value.Name))
                        {
                            switch ( Forth.STATE )
                            {
                                // In compile mode SEE only reports an error and skips itself and
                                // its operand cell. In interpret mode the operand cell is pushed
                                // and (SEE) runs on it.
                                case Compilation.COMPILE_MODE: { Forth.DoOutput(Forth.ErrorMarker + "SEE invoked in COMPILE_MODE.",true); Cursor += 2; break; }
                                case Compilation.INTERPRET_MODE:
                                    {
                                        Cursor++;
                                        Forth.PARAM_STACK.Push(Definition[Cursor]);
                                        ++Cursor;
                                        Words.PAREN_SEE.Value.Invoke();
                                        break;
                                    }
                            }
                        }
                        else if(Forth.Dictionary[index].Name.Equals(Words.PAREN_LOOP.Value.Name))
                        {
                            // (LOOP): the return stack holds the index on top and the limit
                            // beneath it. The index is incremented. Once it reaches the limit,
                            // both stay popped and Cursor skips the (LOOP) cell and its offset
                            // cell, which ends the loop.
                            int index_ = Forth.POP_R_STACK();
                            int limit = Forth.POP_R_STACK();

                            index_++;
                            if (!(index_ < limit))
                            {
                                Cursor++;
                                Cursor++;
                            }
                            else
                            {
                                // Otherwise the offset in the next cell is added from the (LOOP)
                                // cell and one more step is taken. The target is therefore the
                                // same as for a BRANCH whose offset cell follows (LOOP). The limit
                                // and the new index are pushed back, index on top.
                                Cursor += Definition[Cursor + 1] >> 2;
                                Cursor++;// We can't fill the IP yet
                                Forth.PUSH_R_STACK(limit);
                                Forth.PUSH_R_STACK(index_);
                            }
                        }
                        else if (Forth.Dictionary[index].Name.Equals(Words.PAREN_PLUS_LOOP.Value.Name))
                        {
                            // (+LOOP) pops the index and limit from the return stack and the step
                            // from the parameter stack. It ends when (index minus limit) and that
                            // difference plus the step differ in sign, i.e. the step crosses from
                            // limit minus one to limit, in either direction. Index 8, limit 10,
                            // step 2 gives -2 and 0, so the loop ends. Index 6 gives -4 and -2, so
                            // the loop continues with index 8.
                            int index_ = Forth.POP_R_STACK();
                            int limit = Forth.POP_R_STACK();
                            int incr = Forth.POP_P_STACK();

                            int diffr = index_ - limit;
                            int proj = diffr + incr;

                            if ( ( diffr ^  proj) < 0 )
                            {
                                Cursor++;
                                Cursor++;
                            }
                            else
                            {
                                Cursor += Definition[Cursor + 1] >> 2;
                                Cursor++;// We can't fill the IP yet
                                index_ += incr;
                                Forth.PUSH_R_STACK(limit);
                                Forth.PUSH_R_STACK(index_);
                            }
                        }
                        else
                        {
                            // Any other word runs through its own Invoke, so nested Forth words
                            // recurse into Execute and C# words call their delegate.
                            Forth.Dictionary[index].Invoke();
                            Cursor++;
                        }
                    }
                }
                else
                {
                    // Without a leading DOCOL none of the cells run; the word just pushes the
                    // value Locate returns for its name.
                    Forth.PUSH_P_STACK(Forth.Locate(Name));
                }
                // This pop removes the address pushed at the start. An empty return stack is only
                // reported to the debug output before the pop.
                if (Forth.RETURN_STACK.Count == 0)
                {
                    Debug.Print(" Empty Return Stack");
                }
                Forth.POP_R_STACK();
            }
        }
    }
}
