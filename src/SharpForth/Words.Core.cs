#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SharpForth
{
    /*
     * Words that are implemented with .NET instead of Forth
     */

    public static partial class Words
    {
        #region Core
        public static Lazy<DictionaryEntry> TYPE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("TYPE", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                // reverse sequence
                int u = Forth.POP_P_STACK();
                int c_addr = Forth.POP_P_STACK();
                Int32ByteUnion v = new Int32ByteUnion(0);

                for (int i = 0; i < u; i++)
                {
                    int addr = c_addr + i;

                    switch (Forth.A2M(addr))
                    {
                        case Forth.MEM_DEF:
                            v.iVal = Forth.Dictionary[Forth.A2I(addr)].Definition[Forth.A2D(addr)];
                            Forth.DoOutput("{0}", (char)v[addr % 4]);
                            break;
                        case Forth.MEM_PRM:
                            Forth.DoOutput("MemoryType 1 Not Implemented", false);
                            break;
                        case Forth.MEM_RSP:
                            Forth.DoOutput("MemoryType 2 Not Implemented", false);
                            break;
                        case Forth.MEM_WRD:
                            Forth.DoOutput("{0}", Forth.STRING_BUFFER[Forth.A2A(addr)]);
                            break;
                    }
                }

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> QUIT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("QUIT", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Forth.RETURN_STACK.Clear();
                Forth.PARAM_STACK.Clear();
                Forth.STRING_BUFFER.Clear();

                Forth.START_TICKS = DateTime.Now.Ticks;

                WELCOME.Value.Invoke();

                while(!Forth.Shutdown)
                {
                    try
                    {
                        INTERPRET.Value.Invoke();
                    }
                    catch (AbortException ex)
                    {
#if DEBUG
                        Debug.Print("ABORT: {0}", ex.Message);
#endif

                        if (!String.IsNullOrEmpty(ex.Message))
                        {
                            Forth.DoOutput(Forth.ErrorMarker + "[" + ex.Code + "] - '" + ex.Message + "' ", false);
                        }

                        // Decided we are "resetting" the system here so let's do so.
                        Forth.InitForth();
                    }
                    catch(Exception ex)
                    {
                        Forth.DoOutput(Forth.ErrorMarker + ".NET Exception - " + ex.Message, true);
                        Forth.DoOutput(Forth.ErrorMarker + "                 " + ex.Source + " " + ex.StackTrace.Split('\n')[0].Trim(), true);

                        // Decided we are "resetting" the system here so let's do so.
                        Forth.InitForth();
                        WELCOME.Value.Invoke();
                    }
                }

                Forth.DoOutput("SharpForth is shutting down.", true);
                
            })));

        public static Lazy<DictionaryEntry> CHAR = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CHAR", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                
                WORD.Value.Invoke();
                int u = Forth.POP_P_STACK();
                int c_addr = Forth.POP_P_STACK();
                string word = Forth.FetchWord(c_addr, u, true);

                // treat first character of word as a character
                char c = word.First();
                Forth.PARAM_STACK.Push(c);

                Forth.NEXT();

            })));

        public static Lazy<DictionaryEntry> STRINGQUOTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("S\"", DictionaryEntry.F_IMMED,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {

                switch (Forth.STATE)
                {
                    case Forth.COMPILE_MODE:
                        // code field
                        Forth.Dictionary[Forth.Dictionary.Count - 1].Definition.Add(Forth.Locate("LITSTRING"));

                        // string length
                        int i = Forth.Dictionary.Last().Definition.Count;
                        Forth.Dictionary.Last().Definition.Add(0);

                        // reading (and counting) of string data
                        char c = '\0';
                        Int32ByteUnion bytes = new Int32ByteUnion(0);

                        int l = 0;
                        do
                        {
                            c = Forth.DoInputChar(true);

                            if (c != '"')
                            {
                                bytes[l % 4] = (byte)c;

                                if (l % 4 == 3)
                                {
                                    Forth.Dictionary.Last().Definition.Add(bytes.iVal);
                                    bytes.iVal = 0;
                                }

                                l++;
                            }

                        } while (c != '"');

                        // in case there are any bytes left over
                        if (l % 4 != 0)
                        {
                            Forth.Dictionary.Last().Definition.Add(bytes.iVal);
                            bytes.iVal = 0;
                        }

                        // set the string length now we have counted the bytes
                        Forth.Dictionary.Last().Definition[i] = l;
                            
                        break;

                    case Forth.IMMEDIATE_MODE:
                        // new dictionary with empty code
                        Forth.Dictionary.Add(new DictionaryEntry("{noname}", DictionaryEntry.F_HIDDEN));

                        Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                        Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
                        Forth.Dictionary.Last().Definition.Add(Forth.Locate("DATA-MARKER"));

                        // calculate and set address on the PARAM_STACK
                        int addr = Forth.Dictionary.Count - 1;
                        int daddr = (Forth.I2A(Forth.Dictionary.Count - 1) + 12);

                        // read string into the new dictionary entry
                        char cc = '\0';
                        Int32ByteUnion bb = new Int32ByteUnion(0);

                        int ll = 0;
                        do
                        {
                            cc = Forth.DoInputChar(true);

                            if (cc != '"')
                            {
                                bb[ll % 4] = (byte)cc;

                                if (ll % 4 == 3)
                                {
                                    Forth.Dictionary.Last().Definition.Add(bb.iVal);
                                    bb.iVal = 0;
                                }

                                ll++;
                            }

                        } while (cc != '"');

                        // in case there are any bytes left over
                        if (ll % 4 != 0)
                        {
                            Forth.Dictionary.Last().Definition.Add(bb.iVal);
                            bb.iVal = 0;
                        }

                        // set up the new LATEST
                        Forth.LATEST = Forth.I2A(addr);
                        Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);

                        Forth.PUSH_P_STACK(daddr);
                        Forth.PUSH_P_STACK(ll);

                        // leave code field for "string" on param stack
                        break;

                }

                Forth.NEXT();

            })));

        public static Lazy<DictionaryEntry> DEPTH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DEPTH", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {

                Forth.PARAM_STACK.Push(Forth.PARAM_STACK.Count);

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> CONSTANT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("CONSTANT", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                CREATE.Value.Invoke();

                Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                Forth.Dictionary.Last().Definition.Add(Forth.POP_P_STACK());
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> VARIABLE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("VARIABLE", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                CREATE.Value.Invoke();

                Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                Forth.Dictionary.Last().Definition.Add((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) << 16) + 20);     // points to data after EXIT
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
                Forth.Dictionary.Last().Definition.Add(Forth.Locate("DATA-MARKER"));
                Forth.Dictionary.Last().Definition.Add(0);

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> ALLOT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("ALLOT", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {

                int n = Forth.POP_P_STACK();

                // if the latest dictionary entry has no definition yet, set one up
                if(Forth.Dictionary.Last().Definition.Count == 0)
                {
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("DOCOL"));
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                    Forth.Dictionary.Last().Definition.Add((Forth.Dictionary.IndexOf(Forth.Dictionary.Last()) << 16) + 20);
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("EXIT"));
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("DATA-MARKER"));
                }

                n = ((n + 3) & (~0x03));
                n /= 4;

                for (int i = 0; i < n; i++)
                {
                    Forth.Dictionary.Last().Definition.Add(0);
                }

                Forth.DP = Forth.LATEST + (Forth.Dictionary[Forth.A2I(Forth.LATEST)].Definition.Count << 2);
            })));

        public static Lazy<DictionaryEntry> PLUSLOOPPAREN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("(+LOOP)", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                // This is best implemented as a Forth word since it deals directly
                // with the return stack...
            })));

        public static Lazy<DictionaryEntry> I = new Lazy<DictionaryEntry>(() => new DictionaryEntry("I", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int tmp = Forth.POP_R_STACK();

                Forth.PUSH_P_STACK(tmp);
                Forth.PUSH_R_STACK(tmp);
            })));

        public static Lazy<DictionaryEntry> J = new Lazy<DictionaryEntry>(() => new DictionaryEntry("J", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int tmp1 = Forth.POP_R_STACK();
                int tmp2 = Forth.POP_R_STACK();
                int tmp3 = Forth.POP_R_STACK();

                Forth.PUSH_P_STACK(tmp3);
                Forth.PUSH_R_STACK(tmp3);
                Forth.PUSH_R_STACK(tmp2);
                Forth.PUSH_R_STACK(tmp1);
            })));

        public static Lazy<DictionaryEntry> UNLOOP = new Lazy<DictionaryEntry>(() => new DictionaryEntry("UNLOOP", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Forth.POP_R_STACK();
                Forth.POP_R_STACK();
            })));
        
        public static Lazy<DictionaryEntry> CSTORE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C!", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int a_addr = Forth.POP_P_STACK();
                int c = Forth.POP_P_STACK();

                switch (Forth.A2M(a_addr))
                {
                    case Forth.MEM_DEF:
                        Int32ByteUnion bytes = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(a_addr)].Definition[Forth.A2D(a_addr)]);
                        bytes[a_addr % 4] = (byte)c;
                        Forth.Dictionary[Forth.A2I(a_addr)].Definition[Forth.A2D(a_addr)] = bytes.iVal;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.STRING_BUFFER[Forth.A2A(a_addr)] = (char)c;
                        break;
                }

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> CFETCH = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C@", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int a_addr = Forth.POP_P_STACK();

                switch (Forth.A2M(a_addr))
                {
                    case Forth.MEM_DEF:
                        Forth.PUSH_P_STACK(new Int32ByteUnion(Forth.Dictionary[Forth.A2I(a_addr)].Definition[Forth.A2D(a_addr)])[a_addr % 4]);
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        Forth.PUSH_P_STACK(Forth.STRING_BUFFER[Forth.A2A(a_addr)]);
                        break;
                }

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> CCOMMA = new Lazy<DictionaryEntry>(() => new DictionaryEntry("C,", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {

                if (Forth.Dictionary[Forth.A2I(Forth.DP)].Definition.Count == Forth.A2D(Forth.DP))
                {
                    Forth.Dictionary[Forth.A2I(Forth.DP)].Definition.Add(0);
                }

                Int32ByteUnion bytes = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(Forth.DP)].Definition[Forth.A2D(Forth.DP)]);
                bytes[Forth.DP % 4] = (byte)Forth.POP_P_STACK();
                Forth.Dictionary[Forth.A2I(Forth.DP)].Definition[Forth.A2D(Forth.DP)] = bytes.iVal;

                Forth.DP++;

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> FILL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FILL", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int c = Forth.POP_P_STACK();
                int u = Forth.POP_P_STACK();
                int c_addr = Forth.POP_P_STACK();

                for (int i = 0; i < u; i++)
                {
                    switch (Forth.A2M(c_addr))
                    {
                        case Forth.MEM_DEF:
                            Int32ByteUnion bytes = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(c_addr)].Definition[Forth.A2D(c_addr)]);
                            bytes[c_addr % 4] = (byte)c;
                            Forth.Dictionary[Forth.A2I(c_addr)].Definition[Forth.A2D(c_addr)] = bytes.iVal;
                            break;
                        case Forth.MEM_RSP:
                            Forth.DoOutput("MemoryType 1 Not Implemented", false);
                            break;
                        case Forth.MEM_PRM:
                            Forth.DoOutput("MemoryType 2 Not Implemented", false);
                            break;
                        case Forth.MEM_WRD:
                            Forth.STRING_BUFFER[Forth.A2A(c_addr)] = (char)c;
                            break;
                    }

                    c_addr++;
                }

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> COUNT = new Lazy<DictionaryEntry>(() => new DictionaryEntry("COUNT", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int c_addr = Forth.POP_P_STACK();

                int c = 0;

                switch (Forth.A2M(c_addr))
                {
                    case Forth.MEM_DEF:
                        c = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(c_addr)].Definition[Forth.A2D(c_addr)])[c_addr % 4];
                        c_addr++;
                        break;
                    case Forth.MEM_RSP:
                        Forth.DoOutput("MemoryType 1 Not Implemented", false);
                        break;
                    case Forth.MEM_PRM:
                        Forth.DoOutput("MemoryType 2 Not Implemented", false);
                        break;
                    case Forth.MEM_WRD:
                        c = (byte)Forth.STRING_BUFFER[Forth.A2A(c_addr)];
                        c_addr++;
                        break;
                }

                Forth.PUSH_P_STACK(c_addr);
                Forth.PUSH_P_STACK(c);

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> MOVE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("MOVE", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int u = Forth.POP_P_STACK();
                int addr2 = Forth.POP_P_STACK();
                int addr1 = Forth.POP_P_STACK();
                int step = addr2 > addr1 ? -1 : 1;
                if (step < 0)
                {
                    addr1 += u - 1;
                    addr2 += u - 1;
                }

                for(int i = 0; i < u; i++)
                {
                    byte c = 0;

                    switch (Forth.A2M(addr1))
                    {
                        case Forth.MEM_DEF:
                            Int32ByteUnion bytes = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(addr1)].Definition[Forth.A2D(addr1)]);
                            c = bytes[addr1 % 4];
                            break;
                        case Forth.MEM_RSP:
                            Forth.DoOutput("MemoryType 1 Not Implemented", false);
                            break;
                        case Forth.MEM_PRM:
                            Forth.DoOutput("MemoryType 2 Not Implemented", false);
                            break;
                        case Forth.MEM_WRD:
                            c = (byte)Forth.STRING_BUFFER[Forth.A2A(addr1)];
                            break;
                    }

                    switch (Forth.A2M(addr2))
                    {
                        case Forth.MEM_DEF:
                            Int32ByteUnion bytes = new Int32ByteUnion(Forth.Dictionary[Forth.A2I(addr2)].Definition[Forth.A2D(addr2)]);
                            bytes[addr2 % 4] = c;
                            Forth.Dictionary[Forth.A2I(addr2)].Definition[Forth.A2D(addr2)] = bytes.iVal;
                            break;
                        case Forth.MEM_RSP:
                            Forth.DoOutput("MemoryType 1 Not Implemented", false);
                            break;
                        case Forth.MEM_PRM:
                            Forth.DoOutput("MemoryType 2 Not Implemented", false);
                            break;
                        case Forth.MEM_WRD:
                            Forth.STRING_BUFFER[Forth.A2A(addr2)] = (char)c;
                            break;
                    }

                    addr1 += step;
                    addr2 += step;
                }

                Forth.NEXT();
            })));


        public static Lazy<DictionaryEntry> TWOTIMES = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2*", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int x = Forth.POP_P_STACK();

                Forth.PUSH_P_STACK(x << 1);
            })));

        public static Lazy<DictionaryEntry> TWODIVIDE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("2/", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int x = Forth.POP_P_STACK();

                Forth.PUSH_P_STACK(x >> 1);
            })));

        public static Lazy<DictionaryEntry> LESSTHANU = new Lazy<DictionaryEntry>(() => new DictionaryEntry("U<", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int u2 = Forth.POP_P_STACK();
                int u1 = Forth.POP_P_STACK();

                Forth.PARAM_STACK.Push(((uint)u1 < (uint)u2) ? -1 : 0);

                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> EXECUTE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EXECUTE", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int xt = Forth.POP_P_STACK();

                if (Forth.A2I(xt) > 0)
                {
                    Forth.Dictionary[Forth.A2I(xt)].Invoke();
                }
            })));

        public static Lazy<DictionaryEntry> TIMESDIVIDE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("*/", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                long n3 = Forth.POP_P_STACK();
                long n2 = Forth.POP_P_STACK();
                long n1 = Forth.POP_P_STACK();

                Forth.PUSH_P_STACK((int)((n1 * n2) / n3));
            })));

        public static Lazy<DictionaryEntry> TIMESDIVIDEMOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("*/MOD", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                long n3 = Forth.POP_P_STACK();
                long n2 = Forth.POP_P_STACK();
                long n1 = Forth.POP_P_STACK();
                long remainder = 0;

                long quotient = Math.DivRem(n1 * n2, n3, out remainder);

                Forth.PARAM_STACK.Push((int)remainder);
                Forth.PARAM_STACK.Push((int)quotient);
            })));

        public static Lazy<DictionaryEntry> POSTPONE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("POSTPONE", DictionaryEntry.F_IMMED,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                
                WORD.Value.Invoke();
                FIND.Value.Invoke();

                int tmp = Forth.PARAM_STACK.Pop();
                if(Forth.A2I(tmp) > 0)
                {
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("LIT"));
                    Forth.Dictionary.Last().Definition.Add(tmp);
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate(","));
                }
                
            })));

        public static Lazy<DictionaryEntry> EVALUATE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("EVALUATE", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int u = Forth.POP_P_STACK();
                int c_addr = Forth.POP_P_STACK();

                if(u != 0)
                {
                    Queue<char> inputcopy = new Queue<char>();

                    // put the input queue into a temp queue
                    while (Forth.input.Count > 0)
                    {
                        inputcopy.Enqueue(Forth.input.Dequeue());
                    }

                    // move what we are evaluation into the input queue
                    for (int i = 0; i < u; i++)
                    {
                        Forth.PUSH_P_STACK(c_addr + i);
                        FETCHBYTE.Value.Invoke();

                        char c = (char)Forth.POP_P_STACK();
                        Forth.input.Enqueue(c);
                    }

                    Forth.input.Enqueue('\n');
                    INTERPRET.Value.Invoke();

                    // move back what didn't evaluate
                    while (inputcopy.Count > 0)
                    {
                        Forth.input.Enqueue(inputcopy.Dequeue());
                    }
                }
            })));



        #endregion Core

        #region Core-Extended
        public static Lazy<DictionaryEntry> DOES = new Lazy<DictionaryEntry>(() => new DictionaryEntry("DOES>", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                if (Forth.STATE == Forth.COMPILE_MODE)
                {
                    Forth.Dictionary.Last().Definition.Add(Forth.Locate("DODOES"));
                }
            })));

        #endregion Core-Extended

        #region DT-Extended
        public static Lazy<DictionaryEntry> TOBODY = new Lazy<DictionaryEntry>(() => new DictionaryEntry(">BODY", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Forth.PUSH_P_STACK(Forth.POP_P_STACK());
                Forth.NEXT();
            })));

        public static Lazy<DictionaryEntry> COLONNONAME = new Lazy<DictionaryEntry>(() => new DictionaryEntry(":NONAME", 0, new int[]
        {
            Forth.Locate("DOCOL"),
            Forth.Locate("LIT"), 0,
            Forth.Locate("LIT"), 0,
            Forth.I2A(Forth.Dictionary.IndexOf(PAREN_CREATE.Value)),
            Forth.Locate("LATEST"), Forth.Locate("@"),
            Forth.Locate("LIT"), Forth.Locate("DOCOL"),
            Forth.Locate(","),
            Forth.Locate("LATEST"), Forth.Locate("@"),
            Forth.Locate("HIDDEN"),
            Forth.Locate("]"),
            Forth.Locate("EXIT")
        }));


        #endregion DT-Extended

        #region Double-Number
        public static Lazy<DictionaryEntry> BEGINNUMCONVERSION = new Lazy<DictionaryEntry>(() => new DictionaryEntry("<#", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Forth.PICTURE = String.Empty;
            })));

        public static Lazy<DictionaryEntry> ENDNUMCONVERSION = new Lazy<DictionaryEntry>(() => new DictionaryEntry("#>", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int xd2 = Forth.POP_P_STACK();
                int xd1 = Forth.POP_P_STACK();

                int c_addr = Forth.STRING_BUFFER.Count;
                string tmp = Forth.PICTURE;

                for (int i = 0; i < tmp.Length; i++)
                {
                    char tempChar = tmp[i];
                    Forth.STRING_BUFFER.Add(tempChar);
                }

                Forth.PUSH_P_STACK(c_addr | Forth.MEM_WRD);
                Forth.PUSH_P_STACK(Forth.STRING_BUFFER.Count - c_addr);
            })));

        public static Lazy<DictionaryEntry> HOLD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("HOLD", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                char c = (char)Forth.POP_P_STACK();

                Forth.PICTURE = c.ToString() + Forth.PICTURE;
            })));

        public static Lazy<DictionaryEntry> SIGN = new Lazy<DictionaryEntry>(() => new DictionaryEntry("SIGN", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int n = Forth.POP_P_STACK();

                if(n < 0)
                {
                    Forth.PICTURE = "-" + Forth.PICTURE;
                }
                
            })));

        public static Lazy<DictionaryEntry> NUM = new Lazy<DictionaryEntry>(() => new DictionaryEntry("#", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Int64 ud1 = Forth.POP_P_STACK_2D();

                Int64 remainder = 0;
                Int64 ud2 = Math.DivRem(ud1, Forth.BASE, out remainder);

                remainder = Math.Abs(remainder);

                char c = (remainder < 10) ? (char)(remainder + '0') : (char)((remainder - 10) + 'A');

                Forth.PICTURE = c.ToString() + Forth.PICTURE;

                Forth.PUSH_D2P_STACK(ud2);
            })));

        public static Lazy<DictionaryEntry> NUMS = new Lazy<DictionaryEntry>(() => new DictionaryEntry("#S", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Int64 ud1 = Forth.POP_P_STACK_2D();

                do
                {
                    Int64 remainder = 0;
                    ud1 = Math.DivRem(Math.Abs(ud1), Forth.BASE, out remainder);

                    remainder = Math.Abs(remainder);

                    char c = (remainder < 10) ? (char)(remainder + '0') : (char)((remainder - 10) + 'A');

                    Forth.PICTURE = c.ToString() + Forth.PICTURE;
                }
                while (ud1 != 0);

                Forth.PUSH_P_STACK((int)(ud1 & 0x00000000FFFFFFFF));
                Forth.PUSH_P_STACK((int)(ud1 >> 32));
            })));

        public static Lazy<DictionaryEntry> SDOUBLE = new Lazy<DictionaryEntry>(() => new DictionaryEntry("S>D", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Int64 n = Forth.POP_P_STACK();

                Forth.PUSH_P_STACK((int)(n & 0x00000000FFFFFFFF));
                Forth.PUSH_P_STACK((int)(n >> 32));
            })));


        #endregion Double-Number

        #region Double
        public static Lazy<DictionaryEntry> MTIMESL = new Lazy<DictionaryEntry>(() => new DictionaryEntry("M*", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                Int64 n2 = Forth.POP_P_STACK();
                Int64 n1 = Forth.POP_P_STACK();

                Forth.PUSH_D2P_STACK(n1 * n2);
            })));

        public static Lazy<DictionaryEntry> UMTIMES = new Lazy<DictionaryEntry>(() => new DictionaryEntry("UM*", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                UInt64 u2 = Forth.POP_P_STACK_2U();
                UInt64 u1 = Forth.POP_P_STACK_2U();

                Forth.PUSH_UD2P_STACK(u1 * u2);
            })));

        public static Lazy<DictionaryEntry> FMDIVMOD = new Lazy<DictionaryEntry>(() => new DictionaryEntry("FM/MOD", 0,
            new DictionaryEntry.DictionaryEntryDelegate((e) =>
            {
                int n1 = Forth.POP_P_STACK();
                Int64 d2 = Forth.POP_P_STACK_2D();

                Int64 n3 = (Int64)Math.Floor((d2 * 1.0) / n1);
                Int64 n2 = d2 - n1 * n3;

                Forth.PUSH_P_STACK((int)n2);
                Forth.PUSH_P_STACK((int)n3);
            })));



        #endregion Double
    }
}
