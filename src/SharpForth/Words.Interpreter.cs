/*
 * Defines Forth dictionary words as static Lazy<DictionaryEntry> fields, each tagged with a Word
 * attribute carrying its name, stack effect, word set and help text that SYNTAX and SET later read
 * back by reflection. Most entries wrap a C# body that pops operands with Forth.POP_P_STACK,
 * pushes results and ends with Forth.NEXT. DP, LATEST, TRACE, TRACEON and TRACEOFF are instead
 * threaded cell lists that start with DOCOL and are built from Forth.Locate results, so the words
 * they name must already be in the dictionary when each Lazy value is first forced. INTERPRET is
 * one step of the outer loop: WORD reads a token, Locate looks it up, and the token is run,
 * compiled through COMMA, or converted as a number in the current BASE. All words share the static
 * Forth state: the parameter and return stacks, the Dictionary list, STATE, LATEST, DP, the input
 * queue and STRING_BUFFER, with packed addresses split by A2I, A2D, A2M and A2A into entry index,
 * definition cell, memory type and buffer position.
 */
namespace SharpForth
{
  #region Usings

  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Windows.Forms;

  #endregion

  /// <summary>
  /// The SharpForth interpreter's library
  /// </summary>
  public static partial class Words
  {
    /// <summary>The dictionary entry 2+</summary>
    [Word("2+", "( n -- n )", WordSet.Math, WordAttributes.None, "Add two to the value on stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> TWOPLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "2+",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pops one cell and pushes it plus two, then calls Forth.NEXT so the inner loop moves to
        // the following cell; 5 2+ leaves 7.
        int n = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n + 2);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry 2-</summary>
    [Word("2-", "( n -- n )", WordSet.Math, WordAttributes.None, "Subtract two from the value on stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> TWOMINUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "2-",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Same shape as 2+ with the constant subtracted: 5 2- leaves 3 and 1 2- leaves -1.
        int n = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n - 2);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry 4+</summary>
    [Word("4+", "( n -- n )", WordSet.Math, WordAttributes.None, "Add four to the value on stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> FOURPLUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "4+",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Example: 10 4+ leaves 14.
        int n = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n + 4);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry 4-</summary>
    [Word("4-", "( n -- n )", WordSet.Math, WordAttributes.None, "Subtract four from the value on stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> FOURMINUS = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "4-",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Example: 10 4- leaves 6; a negative result is pushed as it is.
        int n = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n - 4);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry less or equal</summary>
    [Word("<=", "( n1 n2 -- flag )", WordSet.Math, WordAttributes.None, "True if n1 is less than or equal to n2.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> LESSEQUAL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "<=",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Operands come off in reverse: n2 is the top cell, so 3 5 <= pops 5, then 3, and tests 3
        // <= 5. Flags use the Forth convention of -1 for true and 0 for false, so this example
        // pushes -1.
        int n2 = Forth.POP_P_STACK();
        int n1 = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n1 <= n2 ? -1 : 0);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry greater or equal</summary>
    [Word(">=", "( n1 n2 -- flag )", WordSet.Math, WordAttributes.None, "True if n1 is greater than or equal to n2.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> GREATEREQUAL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      ">=",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Same pop order as <=: 5 3 >= tests 5 >= 3 and pushes -1. Equal operands also give -1.
        int n2 = Forth.POP_P_STACK();
        int n1 = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n1 >= n2 ? -1 : 0);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry zero less or equal</summary>
    [Word("0<=", "( n -- flag )", WordSet.Math, WordAttributes.None, "True if n is less than or equal to zero.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> ZLESSEQUAL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "0<=",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Zero counts as true here: 0 0<= pushes -1 and 1 0<= pushes 0.
        int n = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n <= 0 ? -1 : 0);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry zero greater or equal</summary>
    [Word("0>=", "( n -- flag )", WordSet.Math, WordAttributes.None, "True if n is greater than or equal to zero.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> ZGREATEREQUAL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "0>=",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Zero counts as true here too: 0 0>= pushes -1 and -1 0>= pushes 0.
        int n = Forth.POP_P_STACK();
        Forth.PARAM_STACK.Push(n >= 0 ? -1 : 0);
        Forth.NEXT();
      }));

    #region Outer Interpreter

    /// <summary>The dictionary entry LIT</summary>
    [Word("LIT", "( -- )", WordSet.Compiler, WordAttributes.None, "Pushes literal while interpreting.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> LIT = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "LIT",
      (int)WordAttributes.None,
      (DictionaryEntry self) =>
      {
        // This word is never called directly.
        // It is only appearing in the dictionary to be inserted into word definitions.
      }));

    /// <summary>The dictionary entry LITSTRING</summary>
    [Word("LITSTRING", "( -- )", WordSet.Compiler, WordAttributes.None, "Pushes string literal while interpreting.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> LITSTRING = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "LITSTRING",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // This word is never called directly.
        // It is only appearing in the dictionary to be inserted into word definitions.
      }));

    /// <summary>The dictionary entry minus store</summary>
    [Word("-!", "( * -- * )", WordSet.Compiler, WordAttributes.None, "Subtract the value in a variable.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> SUBSTORE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "-!",
      (int)WordAttributes.None,
      (DictionaryEntry self) =>
      {
        // The address is the top cell and the value sits below it, so the effect is ( value addr
        // -- ): 3 addr -! subtracts 3 from whatever addr selects.
        int addr = Forth.POP_P_STACK();
        int value = Forth.POP_P_STACK();
        // The memory type taken from the address decides where the target lives: a cell of a
        // dictionary definition or a character in STRING_BUFFER.
        int mType = Forth.A2M(addr);
        switch (mType)
        {
          case Forth.MEM_DEF:
            // A2I picks the dictionary entry and A2D the cell inside its Definition list, so the
            // stored integer is changed in place.
            Forth.Dictionary[Forth.A2I(addr)].Definition[Forth.A2D(addr)] -= value;
            break;
          case Forth.MEM_RSP:
            Forth.DoOutput("MemoryType 1 Not Implemented", false);
            break;
          case Forth.MEM_PRM:
            Forth.DoOutput("MemoryType 2 Not Implemented", false);
            break;
          case Forth.MEM_WRD:
            {
              int bPos = Forth.A2A(addr);
              // Only one character changes in the word buffer, and the value is cast to char
              // before it is subtracted.
              Forth.STRING_BUFFER[bPos] -= (char)value;
            }

            break;
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry DP</summary>
    [Word("DP", "( -- * )", WordSet.Memory, WordSys.Extended, WordAttributes.None, "Stack Pointer address.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> DP = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "DP",
      (int)WordAttributes.None,
      Forth.Locate("DOCOL"),
      Forth.Locate("LIT"),
      ((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) + 1) << 16) + 24,
      Forth.Locate("BRANCH"),
      3 << 2,
      Forth.Locate("LIT"),
      Forth.DP,
      Forth.Locate("EXIT")));

    /// <summary>The dictionary entry LATEST</summary>
    [Word("LATEST", "( -- * )", WordSet.Memory, WordSys.Extended, WordAttributes.None, "Latest is a variable containing a pointer to the address of the most recently compiled word (i.e. the last entry in the linked list.)", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> LATEST = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "LATEST",
      (int)WordAttributes.None,
      Forth.Locate("DOCOL"),
      Forth.Locate("LIT"),
      ((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) + 1) << 16) + 24,
      Forth.Locate("BRANCH"),
      3 << 2,
      Forth.Locate("LIT"),
      Forth.LATEST,
      Forth.Locate("EXIT")));

    /// <summary>The dictionary entry BUILT-IN</summary>
    [Word("BUILT-IN", "( -- * )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "BUILT-IN is a variable containing a pointer to the end of BUILT-IN dictionary.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> BUILT_IN = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "BUILT-IN",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // This is a pointer to the end of the fixed dictionary entries
        Forth.PARAM_STACK.Push(Forth.BUILT_IN);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry CURRKEY</summary>
    [Word("CURRKEY", "( -- * )", WordSet.Terminal, WordSys.Core, WordAttributes.None, "The address of the next character to be parsed. Also used for EMIT.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> CURRKEY = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "CURRKEY",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pushes the current value of Forth.CURRKEY; nothing is read from the input and the
        // position is not advanced.
        Forth.PARAM_STACK.Push(Forth.CURRKEY);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry DOCOL</summary>
    [Word("DOCOL", "( a-addr -- )", WordSet.Execution, WordSys.Internal, WordAttributes.None, "DOCOL is not a variable but indicates a colon definition.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> DOCOL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "DOCOL",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Call NEXT functionality (esi reset).
        Forth.PUSH_R_STACK(Forth.esi);
        // The caller's esi has just been saved on the return stack so its position can be restored
        // later. eax then moves one 4-byte cell past this DOCOL cell and becomes the new esi, so
        // the cells that follow DOCOL in the definition are the ones to run. No NEXT call is made
        // here.
        Forth.eax += 4;
        Forth.esi = Forth.eax;
      }));

    /// <summary>The dictionary entry RSP@</summary>
    [Word("RSP@", "( -- * )", WordSet.RS, WordSys.Extended, WordAttributes.None, "RSP@ is a pointer to the return stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> RSP = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "RSP@",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Reports the top of the return stack as a byte offset, the top item's index times four.
        // With three items (3 - 1) << 2 is 8, and 8 % 1073741824 stays 8.
        Forth.PARAM_STACK.Push(((Forth.RETURN_STACK.Count - 1) << 2) % 1073741824);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry RDROP</summary>
    [Word("RDROP", "( * --  )", WordSet.RS, WordSys.Core, WordAttributes.None, "Drop top item from return stack.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> RDROP = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "RDROP",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pops and discards the top return-stack cell; the value is not pushed anywhere.
        Forth.POP_R_STACK();
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry DSP@</summary>
    [Word("DSP@", "( -- * )", WordSet.DS, WordSys.Extended, WordAttributes.None, "DSP@ is a pointer to the parameter stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> DSP = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "DSP@",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Same scheme as RSP@ for the parameter stack, computed before the result is pushed: with
        // four cells (4 - 1) << 2 is 12, and 12 % int.MinValue stays 12.
        Forth.PARAM_STACK.Push(((Forth.PARAM_STACK.Count - 1) << 2) % int.MinValue);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry DROPALL</summary>
    [Word("DROPALL", "( ... -- )", WordSet.DS, WordSys.Core, WordAttributes.None, "Drop all items \a last on stack.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> DROP_ALL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "DROPALL",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Empties the whole parameter stack at any depth, including when it is already empty.
        Forth.PARAM_STACK.Clear();
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry NUMBER</summary>
    [Word("NUMBER", "( c-addr u -- n )", WordSet.Conversion, WordSys.Core, WordAttributes.None, "Convert text to number", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> NUMBER = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "NUMBER",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // The length is the top cell and the address sits below it, matching ( c-addr u ). The
        // address is masked with Forth.MTM before the text is fetched.
        int u = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK() & Forth.MTM;
        int numValue;
        // BaseToDecimal converts the fetched text in the current BASE into numValue and returns a
        // remainder count that is tested below.
        int remainder = Forth.BaseToDecimal(
          Forth.FetchWord(addr, u, false),
          Forth.BASE,
          out numValue);

        // The converted value is pushed even when the remainder is nonzero, so the stack always
        // gains two cells: ( n remainder ).
        Forth.PARAM_STACK.Push(
          numValue);

        // A nonzero remainder prints Invalid Number but does not stop the word. The remainder is
        // still pushed for the caller to test.
        if (remainder != 0)
        {
          Forth.DoOutput(Forth.ErrorMarker + "Invalid Number", true);
        }

        Forth.PARAM_STACK.Push(remainder);

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry &gt;CFA</summary>
    [Word(">CFA", "( a-addr -- a-addr1 )", WordSet.Dictionary, WordSys.Internal, WordAttributes.None, "Short for \'to Code Field Address\', takes the address of a CFA in a dictionary header and gives the CFA.", CodeBook.ANS)]
    internal static Lazy<DictionaryEntry> GETCFA = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      ">CFA",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pops and re-pushes the same cell, so the stack ends unchanged. The address given and the
        // code field address are the same value in this addressing.
        Forth.PUSH_P_STACK(Forth.POP_P_STACK()); // Already correct format
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry &gt;DFA</summary>
    [Word(">DFA", "( xt -- a-addr )", WordSet.Dictionary, WordSys.Internal, WordAttributes.None, "= CELL+. Return the address of the data field in a dictionary header given the address of the code field.", CodeBook.ANS)]
    internal static Lazy<DictionaryEntry> GETDFA = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      ">DFA",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Also leaves the cell as it is: no cell offset is added, so the data field address equals
        // the code field address here.
        Forth.PARAM_STACK.Push(Forth.POP_P_STACK()); // Already correct format
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry HIDDEN</summary>
    [Word("HIDDEN", "( a-addr -- )", WordSet.Compiler, WordAttributes.None, "Toggles the hidden flag for the the word pointed by address on stack.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> HIDDEN = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "HIDDEN",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // The address is resolved to its entry through A2I. ToggleHide flips the hidden flag, so
        // running HIDDEN twice on the same address restores the original state.
        int addr = Forth.POP_P_STACK();
        Forth.Dictionary[Forth.A2I(addr)].ToggleHide();
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry HIDE</summary>
    [Word("HIDE", "( a-addr -- )", WordSet.Compiler, WordAttributes.None, "Toggles the hidden flag for the the word that follows.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> HIDE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "HIDE",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Reads the next token with WORD, which leaves ( addr length ) on the parameter stack.
        WORD.Value.Invoke();
        int u = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK() & Forth.MTM;
        // The token is looked up by name with Locate, and the matching entry's hidden flag is
        // toggled.
        int address = Forth.Locate(Forth.FetchWord(addr, u, false));
        Forth.Dictionary[Forth.A2I(address)].ToggleHide();
        // Ends by invoking EXIT instead of calling NEXT, unlike most words in this file.
        EXIT.Value.Invoke();
      }));

    /// <summary>The dictionary entry INTERPRET</summary>
    [Word("INTERPRET", "( * x -- )", WordSet.Execution, WordSys.Core, WordAttributes.None, "The outer interpreter loop.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> INTERPRET = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "INTERPRET",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Prints the Ok marker only when the input is drained: either no input is available and
        // the queue is empty, or the queue holds one newline. The queue is then cleared, so that
        // lone newline is dropped before WORD runs.
        if (!(Forth.DoInputAvailable() || Forth.input.Count != 0)
            || (Forth.input.Count == 1 && Forth.input.Peek() == '\n'))
        {
          //// Only output Ok when nothing is in the pipeline.
          Forth.DoOutput(Forth.OkMarker, false);
          Forth.input.Clear();
        }

        // WORD leaves the token's address and character count. The count is on top, so it is
        // popped first.
        WORD.Value.Invoke();
        int c = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK() & Forth.MTM;

        string chars = Forth.FetchWord(addr, c, true);
        // The one fetched string serves both the dictionary lookup and, when Locate reports -1,
        // the number conversion below.
        int did = Forth.Locate(chars);

        if (did != -1)
        {
          //// We found the word in the dictionary
          switch (Forth.STATE)
          {
            // While interpreting, a found word runs at once.
            case Forth.IMMEDIATE_MODE: // Interpreting mode
              Forth.Dictionary[Forth.A2I(did)].Invoke();
              break;

            case Forth.COMPILE_MODE: // Compile mode:
              {
                // While compiling, the flags are masked with F_IMMED and compared with 128, the
                // same value the F_IMMED word pushes. A match runs the word now; any other word
                // has its address pushed and handed to COMMA.
                if ((Forth.Dictionary[Forth.A2I(did)].Flags & DictionaryEntry.F_IMMED)
                    == 128)
                {
                  Forth.Dictionary[Forth.A2I(did)].Invoke();
                }
                else
                {
                  Forth.PARAM_STACK.Push(did);
                  COMMA.Value.Invoke();
                }
              }

              break;
          }
        }
        else if (c != 0)
        {
          //// We didn't find it in the dictionary and the string is not empty
          int number;
          // Reached only for an unknown, non-empty token. An empty token (count 0) skips both
          // branches and goes straight to NEXT.
          switch (Forth.STATE)
          {
            case Forth.IMMEDIATE_MODE:
              {
                try
                {
                  // While interpreting, the number is pushed after conversion. A FormatException
                  // from BaseToDecimal is caught before anything is pushed and reported as a word
                  // that is neither found nor a number in the current BASE, so the stack is
                  // unchanged.
                  int remainder = Forth.BaseToDecimal(
                    chars,
                    Forth.BASE,
                    out number);

                  Forth.PARAM_STACK.Push(number);

                  // A nonzero remainder still leaves the converted value on the stack and then
                  // reports Invalid Number.
                  if (remainder != 0)
                  {
                    Forth.DoOutput(Forth.ErrorMarker + "Invalid Number", true);
                  }
                }
                catch (FormatException ex)
                {
                  Forth.DoOutput(
                    string.Format(
                      Forth.ErrorMarker + "Word not found and not convertable to a BASE {0} number.", Forth.BASE),
                    true);
                  // The exception text goes to Debug.Print, which writes to the debug output and
                  // not to the Forth console.
                  Debug.Print(ex.Message);
                }
              }

              break;

            case Forth.COMPILE_MODE:
              {
                // While compiling, a number becomes two cells passed through COMMA: the address of
                // LIT, then the value. For 42 that gives LIT followed by 42 in the definition
                // being built.
                Forth.PARAM_STACK.Push(
                  Forth.Locate("LIT")); // Insert the LIT
                COMMA.Value.Invoke();

                int remainder = Forth.BaseToDecimal(
                  chars,
                  Forth.BASE,
                  out number);

                // The value is pushed for the second COMMA even when the remainder is nonzero, so
                // a malformed number is still compiled after the error message.
                Forth.PARAM_STACK.Push(number);

                if (remainder != 0)
                {
                  Forth.DoOutput(Forth.ErrorMarker + "Invalid Number", true);
                }

                COMMA.Value.Invoke();
              }

              break;
          }
        }

        // Every path ends here, including unknown and empty tokens.
        Forth.NEXT();
      }));
    #endregion
    /// <summary>The dictionary entry BRANCH</summary>
    [Word("BRANCH", "( -- )", WordSet.ControlFlow, WordAttributes.None, "Branch always unless in conditional construction.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> BRANCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "BRANCH",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // This is never called.
      }));

    /// <summary>The dictionary entry 0BRANCH</summary>
    [Word("0BRANCH", "( -- )", WordSet.ControlFlow, WordAttributes.None, "Branch if zero unless in conditional construction.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> ZBRANCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "0BRANCH",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // This is never called.
      }));

    /// <summary>The dictionary entry dodoes</summary>
    [Word("DODOES", "( * xxx -- )", WordSet.Execution, WordSys.Internal, WordAttributes.None, "DODOES is not a variable but indicates a CREATEd definition.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> DODOES = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "DODOES",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        Forth.DoOutput("DODOES Not Implemented", true);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry ABEND</summary>
    [Word("ABEND", "( * xxx * -- )", WordSet.Execution, WordSys.Internal, WordAttributes.None, "ABEND is not a variable but indicates an abnormal ending of a compilation or execution being interpreted.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> ABEND = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "ABEND",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Clears STRING_BUFFER only. The parameter and return stacks are left as they are.
        Forth.STRING_BUFFER.Clear();
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry PRINT-STACK-TRACE</summary>
    [Word("PRINT-STACK-TRACE", "( -- )", WordSet.Execution, WordSys.Internal, WordAttributes.None, "Display the return stack contents.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> PRINT_STACK_TRACE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "PRINT-STACK-TRACE",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Each return-stack cell is treated as an address and turned into an entry name through
        // A2I. Names are printed inside parentheses in the order ToArray yields them.
        Forth.DoOutput("( ", false);
        foreach (int item in Forth.RETURN_STACK.ToArray())
        {
          Forth.DoOutput(string.Format("{0} ", Forth.Dictionary[Forth.A2I(item)].Name), false);
        }

        Forth.DoOutput(") ", false);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry (DO)</summary>
    [Word("(DO)", "( n1|u1 n2|u2 -- n = DO x = DO+LOOP + = LOOP )", WordSet.ControlFlow, WordAttributes.Immediate | WordAttributes.Compile, "Start a DO-loop structure in a colon definition. Leave three items on the return stack.", CodeBook.ANS)]
    internal static Lazy<DictionaryEntry> PAREN_DO = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "(DO)",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // SWAP runs first so that the two pushes leave the start value above the limit on the
        // return stack. For example, 10 0 (DO) swaps to 0 10, pushes 10 to the return stack, then
        // pushes 0. No NEXT is called here.
        SWAP.Value.Invoke();
        Forth.PUSH_R_STACK(Forth.POP_P_STACK());
        Forth.PUSH_R_STACK(Forth.POP_P_STACK());
      }));

    /// <summary>The dictionary entry (LOOP)</summary>
    [Word("(LOOP)", "( R: nl nc a b nl -- | ( nl-1 or 0 ) nc+1 )", WordSet.ControlFlow, WordAttributes.Immediate | WordAttributes.Compile, "Finish a DO-loop construct. Increase nc with one. If it equals nl then leave the stack else goto a.", CodeBook.ANS)]
    internal static Lazy<DictionaryEntry> PAREN_LOOP = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "(LOOP)",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // This is never called
      }));

    /// <summary>The dictionary entry ID.</summary>
    [Word("ID.", "( a-addr -- )", WordSet.Basic, WordSys.Extended, WordAttributes.None, "Display name from name token.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> ID = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "ID.",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pops an address and prints the name of the entry it selects, returning without calling
        // NEXT.
        int addr = Forth.POP_P_STACK();
        Forth.DoOutput(Forth.Dictionary[Forth.A2I(addr)].Name, false);
      }));

    /// <summary>The dictionary entry +TO</summary>
    [Word("+TO", "( n -- )", WordSet.Execution, WordAttributes.Immediate | WordAttributes.Host, "Increment a CONSTANT word by the value on stack or compile a sequence to do the same.", CodeBook.ANS)]
    internal static Lazy<DictionaryEntry> PLUS_TO = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "+TO",
      DictionaryEntry.F_IMMED,
      (DictionaryEntry e) =>
      {
        // The entry is built with F_IMMED, so INTERPRET runs it even while compiling. WORD reads
        // the target name, FIND leaves an address for it, and that address is popped next; STATE
        // then decides between changing the value now and compiling code to change it later.
        WORD.Value.Invoke();
        FIND.Value.Invoke();
        int addr = Forth.POP_P_STACK();
        switch (Forth.STATE)
        {
          case Forth.COMPILE_MODE: // Compiling mode (generate instructions to access the variable):
            {
              // While compiling, three cells are appended to the LATEST definition: LIT, the
              // target address plus 8, and the address of +!. The plus 8 is two 4-byte cells, the
              // same cell that interpreting mode reaches through Definition[2].
              Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(
                Forth.Locate("LIT"));
              Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(addr + 8);
              Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Add(
                Forth.Locate("+!"));
            }

            break;

          case Forth.IMMEDIATE_MODE: // Interpreting mode:
            {
              // While interpreting, the value below the name is popped and added at once to cell 2
              // of the target's Definition: a target holding 10 with 5 +TO leaves 15. This word
              // returns without calling NEXT.
              Forth.Dictionary[Forth.A2I(addr)].Definition[2] += Forth.POP_P_STACK();
            }

            break;
        }
      }));

    /// <summary>The dictionary entry CFA&gt;</summary>
    [Word("CFA>", "( a-addr -- a-addr | 0 )", WordSet.Dictionary, WordSys.Extended, WordAttributes.None, "Replaces an address with the matching execution address found from the LATEST dictionary word.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> CFAGT = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "CFA>",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // The address is accepted when its index lies inside the dictionary and its cell offset is
        // inside that entry's Definition or is 0. For example, index 5 with cell 3 in a 10-cell
        // definition is replaced by I2A(5), the entry's own address.
        int addr = Forth.POP_P_STACK();
        int idx = Forth.A2I(addr);
        if (idx >= 0 && idx < Forth.Dictionary.Count
               && (Forth.A2D(addr) < Forth.Dictionary[idx].Definition.Count || Forth.A2D(addr) == 0))
        {
          Debug.Print(
            "CFA> Found {0}, Length {1} Cell(s)",
            Forth.Dictionary[idx].Name,
            Forth.Dictionary[idx].Definition.Count);
          addr = Forth.I2A(idx);
        }
        else
        {
          //// 0 if a name token is not found
          addr = 0;
        }

        // Either the entry's address or 0 is pushed, so the result can be tested as a found flag.
        Forth.PUSH_P_STACK(addr);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry C@C!</summary>
    [Word("C@C!", "( a-addr1 a-addr2 -- )", WordSet.Memory, WordSys.Extended, WordAttributes.None, "Move one byte from a-addr1 to a-addr2.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> CCOPY = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "C@C!",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // addr2 is on top, so the stack reads ( source destination -- ).
        int addr2 = Forth.POP_P_STACK();
        int addr1 = Forth.POP_P_STACK();
        byte res1 = 0;

        int mType = Forth.A2M(addr1);

        switch (mType)
        {
          case Forth.MEM_DEF: // Execution Addressing
            {
              // For a definition cell, the 32-bit value is split into bytes with Int32ByteUnion
              // and addr1 % 4 picks one. An address whose value is 4k + 2 reads byte 2 of its
              // cell.
              res1 =
                new Int32ByteUnion(Forth.Dictionary[Forth.A2I(addr1)].Definition[Forth.A2D(addr1)])
                [addr1 % 4];
            }

            break;

          case Forth.MEM_RSP:
            {
              Forth.DoOutput("MemoryType 1 Not Implemented", false);
            }

            break;

          case Forth.MEM_PRM:
            {
              Forth.DoOutput("MemoryType 2 Not Implemented", false);
            }

            break;

          case Forth.MEM_WRD:
            {
              // For the word buffer, the character is narrowed to a byte.
              res1 = (byte)Forth.STRING_BUFFER[Forth.A2A(addr1)];
            }

            break;
        }

        mType = Forth.A2M(addr2);

        switch (mType)
        {
          case Forth.MEM_DEF: // Execution Addressing
            {
              // Writing into a definition cell is read, modify, write: the cell is loaded into an
              // Int32ByteUnion, the byte at addr2 % 4 is replaced, and iVal is stored back, so the
              // other three bytes keep their values.
              Int32ByteUnion us = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(addr2)].Definition[Forth.A2D(addr2)]);
              us[addr2 % 4] = res1;
              Forth.Dictionary[Forth.A2I(addr2)].Definition[Forth.A2D(addr2)] = us.iVal;
            }

            break;

          case Forth.MEM_RSP:
            {
              Forth.DoOutput("MemoryType 1 Not Implemented", false);
            }

            break;

          case Forth.MEM_PRM:
            {
              Forth.DoOutput("MemoryType 2 Not Implemented", false);
            }

            break;

          case Forth.MEM_WRD:
            {
              // Writing into the word buffer stores the byte back as a char.
              Forth.STRING_BUFFER[Forth.A2A(addr2)] = (char)res1;
            }

            break;
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry U2/</summary>
    [Word("U2/", "( n -- n )", WordSet.Math, WordAttributes.None, "Divide an unsigned number by two.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> USLASHTWO = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "U2/",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // The cell is reinterpreted as unsigned before halving, so negative inputs become large
        // positives: -2 is 4294967294, which halves to 2147483647. No NEXT call follows the push.
        uint x = (uint)Forth.POP_P_STACK();
        uint val = x / 2;
        Forth.PUSH_P_STACK((int)val);
      }));

    /// <summary>The dictionary entry U/MOD</summary>
    [Word("U/MOD", "( n1|u1 n2|u2 -- n3|u3 n4|u4 )", WordSet.Math, WordAttributes.None, "n3|u3 is the unsigned integer remainder of n1|u1/n2|u2, n4|u4 is the unsigned integer quotient.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> USLASHMOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "U/MOD",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Both cells are read as uint and widened to long, so the division is unsigned: -1 becomes
        // 4294967295. For 7 2 U/MOD, DivRem gives quotient 3 and remainder 1; the remainder is
        // pushed first so the quotient ends on top. A zero divisor makes Math.DivRem throw
        // DivideByZeroException.
        long n2 = (uint)Forth.POP_P_STACK();
        long n1 = (uint)Forth.POP_P_STACK();
        long rem = 0;
        long res = Math.DivRem(n1, n2, out rem);
        Forth.PARAM_STACK.Push((int)rem);
        Forth.PARAM_STACK.Push((int)res);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry XYYZ</summary>
    [Word("XYYZ", "( * xxx * -- )", WordSet.Execution, WordSys.Core, (WordAttributes)(int)('!' << 16), "TAG Address 0 as 'forbidden'.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> XYYZ = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "XYYZ",
      DictionaryEntry.F_HIDDEN,
      (DictionaryEntry e) =>
      {
        // The entry is created with F_HIDDEN and only prints an error if it is ever run; its
        // purpose is to hold a dictionary slot.
        Forth.DoOutput(Forth.ErrorMarker + "This Forth Word is reserved to protect Address 0", false);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry DATA-MARKER</summary>
    [Word("DATA-MARKER", "( -- )", WordSet.Compiler, WordAttributes.None, "Marker for code separation.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> DATAMARKER = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "DATA-MARKER",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Do-nothing function
        // used as a stop marker for program code
      }));

    /// <summary>The dictionary entry RDEPTH</summary>
    [Word("RDEPTH", "( -- depth )", WordSet.RS, WordSys.Core, WordAttributes.None, "Number of items on the return stack.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> RDEPTH = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "RDEPTH",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pushes the item count, not a byte offset as RSP@ does; an empty return stack gives 0.
        Forth.PARAM_STACK.Push(Forth.RETURN_STACK.Count);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry .STACK</summary>
    [Word(".STACK", "( * - * )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "Display the parameter stack contents.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> DOTSTACK = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      ".STACK",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        Forth.DoOutput("( ", false);
        // ToArray is reversed before printing. For a Stack<T>, that puts the deepest item first
        // and the top item last. Each item is printed in decimal followed by a space.
        foreach (int item in Forth.PARAM_STACK.ToArray().Reverse())
        {
          Forth.DoOutput(string.Format("{0} ", item), false);
        }

        Forth.DoOutput(") ", false);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry .FSTACK</summary>
    [Word(".FSTACK", "( * - * )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "Display the floating-point stack contents.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> FDOTSTACK = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      ".FSTACK",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        Forth.DoOutput("( ", false);

        // Values are printed with the standard E format, so 1.5 shows as 1.500000E+000. No
        // reversal is applied here, unlike in .STACK.
        foreach (double item in Forth.FPARAM_STACK.ToArray())
        {
          Forth.DoOutput(string.Format("{0} ", item.ToString("E")), false);
        }

        Forth.DoOutput(") ", false);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry SYNTAX</summary>
    [Word("SYNTAX", "( -- )", WordSet.Help, WordSys.Extended, WordAttributes.None, "Give syntax details.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> SYNTAX = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "SYNTAX",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Reads the next name and resolves it with FIND; the popped address is compared with -1
        // below.
        WORD.Value.Invoke();
        FIND.Value.Invoke();
        int address = Forth.PARAM_STACK.Pop();
        int index = Forth.A2I(address);
        // found starts true only when the address is -1. An unknown name therefore skips both
        // reflection searches and also the n/a line, and prints nothing.
        bool found = address == -1;
        if (!found)
        {
          string name = Forth.Dictionary[index].Name;
          // The entry's name is matched against fields of Library first, then Words, using the
          // name read by GetWordName. The first match prints the name with its syntax text and
          // stops the search.
          foreach (FieldInfo field in typeof(Library).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
          {
            if (Forth.GetWordName(field).Equals(name))
            {
              // Trim drops the trailing space when the syntax text is empty.
              Forth.DoOutput((Forth.GetWordName(field) + " " + Forth.GetSyntax(field)).Trim(), false);
              found = true;
              break;
            }
          }
        }

        if (!found)
        {
          string name = Forth.Dictionary[index].Name;
          foreach (FieldInfo field in typeof(Words).GetFields(
            BindingFlags.Static | BindingFlags.NonPublic))
          {
            if (Forth.GetWordName(field).Equals(name))
            {
              Forth.DoOutput((Forth.GetWordName(field) + " " + Forth.GetSyntax(field)).Trim(), false);
              found = true;
              break;
            }
          }
        }

        if (!found)
        {
          // n/a appears only for a known entry that has no matching attributed field in either
          // class.
          Forth.DoOutput("( n/a ) ", false);
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry SET</summary>
    [Word("SET", "( -- )", WordSet.Help, WordSys.Extended, WordAttributes.None, "Give word-set and word-set description.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> SET = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "SET",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Uses the same lookup as SYNTAX, including printing nothing for an unknown name, but
        // reports the word set and its description.
        WORD.Value.Invoke();
        FIND.Value.Invoke();
        int address = Forth.PARAM_STACK.Pop();
        int index = Forth.A2I(address);
        bool found = address == -1;

        if (!found)
        {
          string name = Forth.Dictionary[index].Name;
          foreach (FieldInfo field in typeof(Library).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
          {
            if (Forth.GetWordName(field).Equals(name))
            {
              // GetDescription looks up the text for the field's word set on the WordSets type,
              // and the result is printed as the set followed by that text in parentheses.
              Forth.DoOutput(
                Forth.GetWordSet(field).ToString() + " ( "
                + Forth.GetDescription(typeof(WordSets), Forth.GetWordSet(field)) + " )",
                false);
              found = true;
              break;
            }
          }
        }

        if (!found)
        {
          string name = Forth.Dictionary[index].Name;
          foreach (FieldInfo field in typeof(Words).GetFields(
            BindingFlags.Static | BindingFlags.NonPublic))
          {
            if (Forth.GetWordName(field).Equals(name))
            {
              Forth.DoOutput(
                Forth.GetWordSet(field).ToString() + " ( "
                + Forth.GetDescription(typeof(WordSets), Forth.GetWordSet(field)) + " )",
                false);
              found = true;
              break;
            }
          }
        }

        if (!found)
        {
          Forth.DoOutput("( n/a ) ", false);
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry LIST-FILES</summary>
    [Word("LIST-FILES", "( c.t. \"<quote>ccc<quote>\"-- t | f )", WordSet.Program, WordSys.Extended, WordAttributes.None, "Parse ccc delimited by ” (double-quote, x22), then load from disk.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> LISTFILES = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "LIST-FILES",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // The path comes from the next token. Double quotes are trimmed first and single quotes
        // after, so "docs" and 'docs' both give docs.
        WORD.Value.Invoke();
        int u1 = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK();

        string path = Forth.FetchWord(addr, u1, false).Trim(new[] { '\"' }).Trim(new[] { '\'' });

        // A non-empty path naming an existing directory prints a file count and then each file
        // name, leaving -1. Anything else prints an error and leaves 0.
        if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
        {
          List<string> item = Directory.EnumerateFiles(path).ToList();
          {
            Forth.DoOutput(string.Format("Listing {0} files\r", item.Count), true);
            Forth.DoOutput(string.Empty, true);

            foreach (string fName in item)
            {
              // A file under the given directory is shown with the directory and separator prefix
              // removed, so docs plus separator plus a.fs prints as a.fs.
              if (fName.StartsWith(path + Path.DirectorySeparatorChar))
              {
                Forth.DoOutput(string.Format(" {0}", fName.Remove(0, (path + Path.DirectorySeparatorChar).Length)), true);
              }
              else
              {
                Forth.DoOutput(string.Format(" {0}", fName), true);
              }
            }

            Forth.DoOutput(string.Empty, true);
            // Success leaves -1, the Forth true flag.
            Forth.PUSH_P_STACK(-1); // true
          }
        }
        else
        {
          Forth.DoOutput(Forth.ErrorMarker + string.Format("Directory '{0}' not found.", path), true);

          Forth.PUSH_P_STACK(0); // false
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry LOAD-FILE</summary>
    [Word("LOAD-FILE", "( \"<quote>ccc<quote>\"-- t | f )", WordSet.Program, WordSys.Extended, WordAttributes.None, "Parse ccc delimited by ” (double-quote, x22), then load from disk.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> LOADFILE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "LOAD-FILE",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Same path parsing as LIST-FILES.
        WORD.Value.Invoke();
        int u1 = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK();

        string path = Forth.FetchWord(addr, u1, false).Trim(new[] { '\"' }).Trim(new[] { '\'' });

        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
          // The whole file is read into memory and queued character by character onto Forth.input,
          // where INTERPRET reads it as if it had been typed.
          string txt = File.ReadAllText(path);
          {
            Forth.DoOutput(string.Format("Reading {0} characters", txt.Length), true);

            foreach (char c in txt)
            {
              // Each carriage return becomes a newline, so a CRLF pair turns into two newlines: "1
              // 2\r\n" queues 1, space, 2, newline, newline.
              if (c == '\r')
              {
                Forth.input.Enqueue('\n');
              }
              else
              {
                Forth.input.Enqueue(c);
              }
            }

            // A final newline is added when the text lacks one, so the last line is terminated
            // like the others.
            if (!txt.EndsWith("\n"))
            {
              Forth.input.Enqueue('\n');
            }

            Forth.PUSH_P_STACK(-1); // true
          }
        }
        else
        {
          // A missing file or an empty path leaves 0 on the stack and queues nothing.
          Forth.DoOutput(Forth.ErrorMarker + string.Format("File '{0}' not found.", path), true);

          Forth.PUSH_P_STACK(0); // false
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry LOAD-URL</summary>
    [Word("LOAD-URL", "( \"<quote>ccc<quote>\"-- t | f )", WordSet.Program, WordSys.Extended, WordAttributes.None, "Parse ccc delimited by ” (double-quote, x22), then load from url.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> LOADURL = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "LOAD-URL",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        WORD.Value.Invoke();
        int u1 = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK();

        string path = Forth.FetchWord(addr, u1, false).Trim(new[] { '\"' }).Trim(new[] { '\'' });

        // Only a non-empty, well-formed absolute URI is fetched with GetWebPage. Any other path
        // gives null and takes the not-found branch, as does a null result from GetWebPage.
        string txt = !string.IsNullOrEmpty(path) && Uri.IsWellFormedUriString(path, UriKind.Absolute) ? Forth.GetWebPage(new Uri(path)) : null;
        if (txt != null)
        {

          Forth.DoOutput(string.Format("Reading {0} characters", txt.Length), true);

          // Queued with the same newline handling as LOAD-FILE, including the added final newline.
          foreach (char c in txt)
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

          if (!txt.EndsWith("\n"))
          {
            Forth.input.Enqueue('\n');
          }

          Forth.PUSH_P_STACK(-1); // true
        }
        else
        {
          Forth.DoOutput(Forth.ErrorMarker + string.Format("Url '{0}' not found.", path), true);

          Forth.PUSH_P_STACK(0); // false
        }

        Forth.NEXT();
      }));

    /// <summary>The dictionary entry TRACE</summary>
    [Word("TRACE", "( -- a-addr )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "TRACE status is a variable.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> TRACESTAT = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "TRACE",
      (int)WordAttributes.None,
        Forth.Locate("DOCOL"),
        Forth.Locate("LIT"),
        ((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) + 1) << 16) + 24,
        Forth.Locate("BRANCH"),
        3 << 2,
        Forth.Locate("LIT"),
        Forth.TRACE ? -1 : 0,
        Forth.Locate("EXIT")));

    /// <summary>The dictionary entry TRACEON</summary>
    [Word("TRACEON", "( -- )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "Set TRACE status to TRUE.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> TRACEON = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "TRACEON",
      (int)WordAttributes.None,
        Forth.Locate("DOCOL"),
        Forth.Locate("LIT"),
        -1,
        Forth.Locate("TRACE"),
        Forth.Locate("!"),
        Forth.Locate("EXIT")));

    /// <summary>The dictionary entry TRACEOFF</summary>
    [Word("TRACEOFF", "( -- )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "Set TRACE status to FALSE.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> TRACEOFF = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "TRACEOFF",
      (int)WordAttributes.None,
        Forth.Locate("DOCOL"),
        Forth.Locate("LIT"),
        0,
        Forth.Locate("TRACE"),
        Forth.Locate("!"),
        Forth.Locate("EXIT")));

    /// <summary>The dictionary entry VERSION</summary>
    [Word("VERSION", "( -- n )", WordSet.Execution, WordSys.Extended, WordAttributes.None, "Get the version number as 100*MAJOR+REVISION", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> VERSION = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "VERSION",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Packs the version as 100 times Major plus Revision: Major 2 and Revision 7 give 207.
        // Minor and Build are not part of the result.
        Forth.PARAM_STACK.Push((100 * Forth.SharpForthVersion.Major) + Forth.SharpForthVersion.Revision);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry F_IMMED</summary>
    [Word("F_IMMED", "( -- n )", WordSet.Dictionary, WordSys.Core, WordAttributes.None, "Get immediate dictionary flag.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> F_IMMEDIATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "F_IMMED",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pushes 128, the number INTERPRET compares the masked flags against when deciding whether
        // a word runs during compilation.
        Forth.PARAM_STACK.Push(128);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry F_HIDDEN</summary>
    [Word("F_HIDDEN", "( -- n )", WordSet.Dictionary, WordSys.Core, WordAttributes.None, "Get hidden dictionary flag.", CodeBook.F83)]
    internal static Lazy<DictionaryEntry> F_HIDDEN = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "F_HIDDEN",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Pushes 32 as the hidden flag value.
        Forth.PARAM_STACK.Push(32);
        Forth.NEXT();
      }));

    /// <summary>The dictionary entry (CREATE)</summary>
    [Word("(CREATE)", "( u c-addr -- )", WordSet.Dictionary, (WordAttributes)(int)('!' << 16), "Create entry when dictionary is not reachable", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> PAREN_CREATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "(CREATE)",
      DictionaryEntry.F_HIDDEN,
      (DictionaryEntry e) =>
      {
        // u is popped first from the top, then the address, which is masked with Forth.MTM before
        // the name is fetched.
        int u = Forth.POP_P_STACK();
        int addr = Forth.POP_P_STACK() & Forth.MTM;

        string name = Forth.FetchWord(addr, u, true);

        // The new entry is appended with flags 0, so it is not hidden.
        Forth.Dictionary.Add(new DictionaryEntry(name, 0));
        // LATEST becomes the new last entry's address. DP is that address plus four bytes per
        // Definition cell: with two cells, DP is LATEST + 8. This word returns without calling
        // NEXT.
        Forth.LATEST = Forth.I2A(Forth.Dictionary.Count - 1);
        Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
      }));
    #region Useful Words

    /// <summary>The dictionary entry WELCOME</summary>
    [Word("WELCOME", "( -- )", WordSet.Forth, WordAttributes.None, "Welcome information about this Forth implementation.", CodeBook.NA)]
    internal static Lazy<DictionaryEntry> WELCOME = new Lazy<DictionaryEntry>(() => new DictionaryEntry(
      "WELCOME",
      (int)WordAttributes.None,
      (DictionaryEntry e) =>
      {
        // Prints the banner lines, including the version from SharpForthVersion, and returns
        // without calling NEXT.
        Forth.DoOutput(string.Empty, true);
        Forth.DoOutput(" · Welcome to SharpForth !", true);
        Forth.DoOutput(string.Empty, true);
        Forth.DoOutput(string.Format(" · Version: v{0}", Forth.SharpForthVersion), true);
        Forth.DoOutput(string.Empty, true);
        Forth.DoOutput(" · SharpForth is a managed Forth written in 100% C# without assembly code.", true);
        Forth.DoOutput(" · SharpForth is inspired from JonesForth, JonesForthInC and bb4wForth.", true);
        Forth.DoOutput(" · SharpForth can be found at https://sharpforth.example/", true);
        Forth.DoOutput(string.Empty, true);
      }));
    #endregion
  }
}
