using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net;
using System.IO;
using System.Linq.Expressions;

namespace SharpForth {
    /// <summary>
    /// Event Driven Forth Programming Language Interpreter
    /// </summary>
    public class Forth {
        /// <summary>
        /// This is the Forth Kernel's Dictionary.
        /// </summary>
        public static List<DictionaryEntry> Dictionary = new List<DictionaryEntry>();

        /// <summary>
        /// This is the Forth Kernel's Accumulator
        /// </summary>
        public static int eax = 0;

        /// <summary>
        /// This is the Forth Kernel's Source index pointer.
        /// </summary>
        public static int esi = 0;

        /// <summary>
        /// This is the Forth Kernel's shadow dictionary.
        /// </summary>
        public static List<Lazy<DictionaryEntry>> LazyDictionary = new List<Lazy<DictionaryEntry>>();

        /// <summary>
        /// This is the Forth Kernel's integer Parameter Stack.
        /// </summary>
        public static Stack<int> PARAM_STACK = new Stack<int>();

        /// <summary>
        /// This is the Forth Kernel's Return Stack.
        /// </summary>
        public static Stack<int> RETURN_STACK = new Stack<int>();

        /// <summary>
        /// This is the Forth Kernel's double precision floating point Parameter Stack.
        /// </summary>
        public static Stack<double> FPARAM_STACK = new Stack<double>();

        /// <summary>
        /// This is the Forth Kernel's character buffer used during input and parsing.
        /// </summary>
        public static List<char> STRING_BUFFER = new List<char>();

        /// <summary>
        /// The Lookup Address for the Dictionary's BASE Entry
        /// </summary>
        internal static int BASE_ADDRESS = -1;

        /// <summary>
        /// This is the reference for the last entry in the Dictionaries C# defined Words.
        /// </summary>
        internal static int BUILT_IN = 0;

        /// <summary>
        /// This is the Forth Kernel's **internal** input buffer's next character index pointer.
        /// </summary>
        internal static int CURRKEY = 0;

        /// <summary>
        /// This is the size of the Forth Kernel's C# Return Stack.
        /// </summary>
        internal static int RZ = 0;

        /// <summary>
        /// This is the size of the Forth Kernel's C# Parameter Stack.
        /// </summary>
        internal static int SZ = 0;

        /// <summary>
        /// The Lookup Address for the Dictionary's DP Entry
        /// </summary>
        private static int DP_ADDRESS = -1;

        /// <summary>
        /// The cached value of the Dictionary's DP Entry
        /// </summary>
        private static int DP_VALUE = 0;

        /// <summary>
        /// The Lookup Address for the Dictionary's LATEST Entry
        /// </summary>
        private static int LATEST_ADDRESS = -1;

        /// <summary>
        /// The cached value of the Dictionary's LATEST Entry
        /// </summary>
        private static int LATEST_VALUE = 0;

        /// <summary>
        /// The Lookup Address for the Dictionary's SPAN Value
        /// </summary>
        private static int SPAN_ADDRESS = -1;

        /// <summary>
        /// The cached value of the Dictionary's SPAN Value
        /// </summary>
        private static int SPAN_VALUE = 0;

        /// <summary>
        /// The Lookup Address for the Dictionary's STATE Entry
        /// </summary>
        private static int STATE_ADDRESS = -1;

        /// <summary>
        /// The cached value of the Dictionary's TRACE Entry
        /// </summary>
        private static bool TRACE_VALUE = false;

        /// <summary>
        /// The Lookup Address for the Dictionary's TRACE Entry
        /// </summary>
        private static int TRACE_ADDRESS = -1;

        /// <summary>
        /// The cached value of the Dictionary's STATE Entry
        /// </summary>
        private static int STATE_VALUE = 0;

        /// <summary>
        /// This is the Forth Kernel's start time.
        /// </summary>
        internal static long START_TICKS = DateTime.Now.Ticks;

        /// <summary>
        /// This is a value used to format integer outputs.
        /// </summary>
        internal static string PICTURE = String.Empty;

        /// <summary>
        /// The Forth Kernel's record of loaded Word Definitions
        /// </summary>
        internal static List<string> LoadedWords = new List<string>();

        /// <summary>
        /// For Reportring..
        /// </summary>
        internal static int globalpass = 0;

        /// <summary>
        /// Maximum size of pad area.
        /// </summary>
        internal const int PAD_SIZE = 1024;

        /// <summary>
        /// Flags whether Hidden Words should be located.
        /// </summary>
        internal static bool FindHidden = false;

        /// <summary>
        /// Mask used to extracts the string buffer index from an address.
        /// </summary>
        internal static int MTM = 0x3FFFFFFF;

        /// <summary>
        /// Mask used to extract the dictionary index and offset or the word offset from an address.
        /// </summary>
        internal static uint NOTMTM = (uint)(-MTM - 1);

        /// <summary>
        /// Flag indicating that our built in libraries are loaded.
        /// </summary>
        internal static bool AllLibrariesLoaded = false;

        /// <summary>
        /// List of Library Fields.
        /// </summary>
		internal static List<FieldInfo> Libraries = new List<FieldInfo> { };

        /// <summary>
        /// Index of current Library.
        /// </summary>
        internal static int LibraryNdx = 0;

        /// <summary>
        /// Pointer for current Library.
        /// </summary>
        internal static int LibraryPtr = 0;

        /// <summary>
        /// Backing storage for current library.
        /// </summary>
        internal static string Library = string.Empty;

        /// <summary>
        /// String used to indicate an Error in Output.
        /// </summary>
		public static string ErrorMarker = "\r\nError: ";

        /// <summary>
        /// String used to indicate a Warning in Output.
        /// </summary>
        public static string WarningMarker = "\r\nWarning: ";

        /// <summary>
        /// String used to indicate Information in Output.
        /// </summary>
        public static string InfoMarker = "\r\nInfo: ";

        /// <summary>
        /// String used to indicate successful completion in Output.
        /// </summary>
        public static string OkMarker = " OK\r\n#4th>";

        /// <summary>
        /// String used to clear the Sysinternals DebugView Application (External)
        /// </summary>
        public static string CLsMarker = "DBGVIEWCLEAR";

        /// <summary>
        /// Input queue of characters
        /// </summary>
        public static Queue<char> input = new Queue<char>();

        /// <summary>
        /// Initializes the Forth Kernel.
        /// </summary>
        static Forth() {
            Shutdown = false;
            Debug.Print("Assembly Version: v{0}", SharpForthVersion);
            Debug.Print("Product Version: v{0}", System.Windows.Forms.Application.ProductVersion);
            // DefaultValueAttribute does not assign a value, so the defaults of 80 and 40 are set
            // here.
            TerminalWidth = 80;
            TerminalHeight = 40;
            InitForth();
            AddBuiltInWords();
            // BUILT_IN is recorded only after the built-in words are added, so ForgetMarker never
            // removes an entry defined in C#.
            BUILT_IN = I2A(Dictionary.Count - 1);
            LibraryNdx = 0;
        }

        /// <summary>
        /// This delegate returns an avaiable input key.
        /// </summary>
        public delegate bool KeyAvailableDelegate();

        /// <summary>
        /// This event is called to determine if there are characters available for input.
        /// </summary>
        public static event KeyAvailableDelegate OnKeyAvailableEvent;

        /// <summary>
        /// This delegate is called to input a key.
        /// </summary>
        /// <param name="buffer">flag indicating that we want line buffering.</param>
        public delegate void GetKeyDelegate(bool buffer = false);

        /// <summary>
        /// This event is called to input a character.
        /// </summary>
        public static event GetKeyDelegate OnGetKeyEvent;

        /// <summary>
        /// This delegate is called to move the cursor to a new location.
        /// </summary>
        /// <param name="x">The X coordinate to move to.</param>
        /// <param name="y">The Y coordinate to move to.</param>
        public delegate void GotoXYDelegate(int x, int y);

        /// <summary>
        /// This event is called when a cursor motion is applicable.
        /// </summary>
        public static event GotoXYDelegate OnGotoXYEvent;

        /// <summary>
        /// This delegate is used to output to the Terminal.
        /// </summary>
        /// <param name="txt">The text to output.</param>
        /// <param name="line">A flag indicating if a new line should be added at the end.</param>
        public delegate void OutputDelegate(string txt, bool line = false);

        /// <summary>
        /// This event is called when something is to be output to the Terminal Screen.
        /// </summary>
        public static event OutputDelegate OnOutputEvent;

        /// <summary>
        /// Gets BASE Value
        /// </summary>
        internal static int BASE { get { return BASE_ADDRESS == -1 ? 10 : Dictionary[BASE_ADDRESS >> 16].Definition[(BASE_ADDRESS % 65536) / 4]; } }

        /// <summary>
        /// Gets or Set's DP Value
        /// </summary>
        internal static int DP {
            get {
                // Until AddBuiltInWords finds the DP word, the value lives in DP_VALUE; after
                // that, the dictionary cell is read.
                return DP_ADDRESS == -1 ? DP_VALUE : Dictionary[DP_ADDRESS >> 16].Definition[(DP_ADDRESS % 65536) / 4];
            }

            set {
                // The cache is always updated, and once the cell address is known the write also
                // goes through to the cell.
                DP_VALUE = value;
                if (DP_ADDRESS != -1) {
                    Dictionary[DP_ADDRESS >> 16].Definition[(DP_ADDRESS % 65536) / 4] = DP_VALUE;
                }
            }
        }

        /// <summary>
        /// Gets or Set's LATEST Value
        /// </summary>
		internal static int LATEST {
            get {
                return LATEST_ADDRESS == -1 ? LATEST_VALUE : Dictionary[LATEST_ADDRESS >> 16].Definition[(LATEST_ADDRESS % 65536) / 4];
            }

            set {
                LATEST_VALUE = value;
                if (LATEST_ADDRESS != -1) {
                    Dictionary[LATEST_ADDRESS >> 16].Definition[(LATEST_ADDRESS % 65536) / 4] = LATEST_VALUE;
                }
            }
        }

        /// <summary>
        /// Gets or Set's SPAN Value
        /// </summary>
		internal static int SPAN {
            get {
                return SPAN_ADDRESS == -1 ? SPAN_VALUE : Dictionary[SPAN_ADDRESS >> 16].Definition[(SPAN_ADDRESS % 65536) / 4];
            }

            set {
                SPAN_VALUE = value;
                if (SPAN_ADDRESS != -1) {
                    Dictionary[SPAN_ADDRESS >> 16].Definition[(SPAN_ADDRESS % 65536) / 4] = SPAN_VALUE;
                }
            }
        }

        /// <summary>
        /// Gets or Set's TRACE Value
        /// </summary>
		internal static bool TRACE {
            get {
                // Any nonzero cell reads as true. The setter stores Forth flags: -1 for true and 0
                // for false.
                return TRACE_ADDRESS == -1 ? TRACE_VALUE : Dictionary[TRACE_ADDRESS >> 16].Definition[(TRACE_ADDRESS % 65536) / 4] != 0;
            }

            set {
                TRACE_VALUE = value;
                if (TRACE_ADDRESS != -1) {
                    Dictionary[TRACE_ADDRESS >> 16].Definition[(TRACE_ADDRESS % 65536) / 4] = TRACE_VALUE ? -1 : 0;
                }
            }
        }

        /// <summary>
        /// SharpForth Version
        /// </summary>
        internal static readonly Version SharpForthVersion = typeof(Forth).Assembly.GetName().Version;
        
        /// <summary>
        /// Terminal Width - Used when Pagination is Required.
        /// </summary>
        [DefaultValue(80)]
        public static int TerminalWidth {
            get; set;
        }

        /// <summary>
        /// Terminal Height - Used when Pagination is Required.
        /// </summary>
        [DefaultValue(40)]
        public static int TerminalHeight {
            get; set;
        }

        /// <summary>
        /// Flag used to indicate the Shutdown has been requested.
        /// </summary>
        public static bool Shutdown {
            get; set;
        }
        
        /// <summary>
        /// Constant for Virtual Machine Memory Type: Local
        /// </summary>
        internal const int MEM_DEF = 0x00000000;

        /// <summary>
        /// Constant for Virtual Machine Memory Type: Return Stack
        /// </summary>
        internal const int MEM_RSP = 0x40000000;

        /// <summary>
        /// Constant for Virtual Machine Memory Type: Parameter Stack
        /// </summary>
        internal const int MEM_PRM = unchecked((int)0x80000000);

        /// <summary>
        /// Constant for Virtual Machine Memory Type: String Buffer
        /// </summary>
        internal const int MEM_WRD = unchecked((int)0xC0000000);

        /// <summary>
        /// Constant for Virtual Machine Mode: Immediate Mode, executes at time of call
        /// </summary>
        internal const int IMMEDIATE_MODE = 0;

        /// <summary>
        /// Constant for Virtual Machine Mode: Compiling mode, instructions are the above Memory Types and are executed later
        /// </summary>
        internal const int COMPILE_MODE = 1;

        /// <summary>
        /// Placeholder for Unnamed Words
        /// </summary>
        internal const string NONAME = "{noname}";

        /// <summary>
        /// Constant for Flag Value equal to FALSE
        /// </summary>
        internal const int FORTH_FALSE = 0;

        /// <summary>
        /// Constant for Flag Value of NONE
        /// </summary>
        internal const int FORTH_NONE_MASK = 0x00;

        /// <summary>
        /// Constant for Flag Value equal to HIDDEN
        /// </summary>
        internal const int FORTH_HIDDEN_MASK = 0x20;

        /// <summary>
        /// Constant for Flag Value equal to IMMEDIATE
        /// </summary>
        internal const int FORTH_IMMED_MASK = 0x80;

        /// <summary>
        /// Constant for Flag Value equal to TRUE
        /// </summary>
        internal const int FORTH_TRUE = -1;

        /// <summary>
        /// Gets or Sets the Current Virtual Machine STATE
        /// </summary>
        public static int STATE {
            get {
                // STATE follows the same cache-then-cell rule as DP. It holds IMMEDIATE_MODE (0)
                // or COMPILE_MODE (1).
                return STATE_ADDRESS == -1 ? STATE_VALUE : Dictionary[STATE_ADDRESS >> 16].Definition[(STATE_ADDRESS % 65536) / 4];
            }

            set {
                STATE_VALUE = value;
                if (STATE_ADDRESS != -1) {
                    Dictionary[STATE_ADDRESS >> 16].Definition[(STATE_ADDRESS % 65536) / 4] = STATE_VALUE;
                }
            }
        }

        /// <summary>
        /// Diagnostic Dump of the Forth Kernels current Dictionary.
        /// </summary>
        public static void DUMP_DICTIONARY() {
            Debug.Print("[DICTIONARY]");
            foreach (var entry in Dictionary.ToArray()) {
                Debug.Print("{0}", entry.ToString());
            }
            Debug.Print(String.Empty);
        }

        /// <summary>
        /// This Routine provides a Diagnostic dump of a specified Dictionary Entry.
        /// </summary>
        /// <param name="entry">The Entry to Dump.</param>
        /// <param name="recurse">A flag indicating if Sub Entries are to be shown.</param>
        public static void DUMP_DICTIONARY_ENTRY(DictionaryEntry entry, bool recurse = false) {
            Debug.Print("[DICTIONARY_ENTRY]");
            Debug.Print("Index=  0x{0}", Dictionary.IndexOf(entry).ToString("X4"));
            Debug.Print("Address=0x{0}", Locate(entry.Name).ToString("X8"));
            Debug.Print("Name=   {0}", entry.Name);
            Debug.Print("C#=     {0}", entry.IsSharpCode);
            Debug.Print("Forth=  {0}", entry.IsForthCode);
            if (entry.IsForthCode) {
                Debug.Print("Size=   {0}", entry.Definition.Count);
            }
            Debug.Print(String.Empty);

            Debug.Indent();
            for (int i = 0; i < entry.Definition.Count; i++) {
                // Each compiled cell is an address whose upper half is the dictionary index of the
                // word to run.
                int Index = entry.Definition[i] >> 16;
                if (recurse) {
                    DUMP_DICTIONARY_ENTRY(Dictionary[Index], false);
                    // LIT is followed by an inline literal cell, which is printed as a value and
                    // skipped rather than read as an address.
                    if (Dictionary[Index].Name.Equals("LIT")) {
                        i++;
                        Debug.Print("[LITERAL_VALUE]");
                        Debug.Print("Value=  {0} (0x{1})", entry.Definition[i], entry.Definition[i].ToString("X8"));
                        Debug.Print(String.Empty);
                    }
                } else {
                    Debug.Print(Dictionary[Index].Name);
                    if (Dictionary[Index].Name.Equals("LIT")) {
                        i++;
                        Debug.Print(entry.Definition[i].ToString("X8"), true);
                    }
                }
            }
            Debug.Unindent();
        }

        /// <summary>
        /// This Routine provides a Diagnostic dump of the active contents of the Forth Kernels Parameter Stack.
        /// </summary>
        public static void DUMP_PARAM_STACK() {
            Debug.Print("[DATA]");
            // Stack.ToArray lists the top first; reversing prints from bottom to top.
            foreach (int s in PARAM_STACK.ToArray().Reverse()) {
                Debug.Print("{0}", s);
            }
            Debug.Print(String.Empty);
        }

        /// <summary>
        /// This Routine provides a Diagnostic dump of the active contents of the Forth Kernels Floating Point Parameter Stack.
        /// </summary>
        public static void DUMP_FPARAM_STACK() {
            Debug.Print("[DATA]");
            foreach (double s in FPARAM_STACK.ToArray().Reverse()) {
                // Values are shown truncated to integers, so 2.9 prints as 2.
                int k = (int)s;
                Debug.Print("{0}", k);
            }
            Debug.Print(String.Empty);
        }

        /// <summary>
        /// This Routine provides a Diagnostic dump of the active contents of the Forth Kernels Return Stack.
        /// </summary>
        public static void DUMP_RETURN_STACK() {
            Debug.Print("[RETURN_STACK]");
            foreach (int s in RETURN_STACK.ToArray().Reverse()) {
                Debug.Print("{0}", s);
            }
            Debug.Print(String.Empty);
        }

        /// <summary>
        /// This Routine provides a Diagnostic dump of the active contents of the Forth Kernels Buffer.
        /// </summary>
        public static void DUMP_WORD_BUFFER() {
            Debug.Write("[WORD_BUFFER]");
            for (int i = 0; i < STRING_BUFFER.Count; i++) {
                // Breaks the dump into lines of 40 characters.
                if (i % 40 == 0) {
                    Debug.Print(String.Empty);
                }
                Debug.Write(STRING_BUFFER[i]);
            }
            Debug.Print(String.Empty);
        }

        /// <summary>
        /// Deletes the specified Dictionary Entry and all entries entered after it.
        /// </summary>
        /// <param name="ndx">The index in the Dictionary.</param>
        public static void ForgetMarker(int ndx) {
            int Entries = 0;
            int NoName = 0;
            int Hidden = 0;

            if (ndx != -1) {
                while (Dictionary.Count > ndx) {
                    // The stop test uses the index encoded in BUILT_IN, so entries at or below it
                    // survive. That covers every word present when the last library finished
                    // loading.
                    if (Dictionary.Count - 1 <= A2I(BUILT_IN)) {
                        // Forgetting from index 0 stops at the boundary silently; any other index
                        // reports it.
                        if (ndx != 0) {
                            DoOutput(ErrorMarker + "Cannot forget BUILT-IN Words.", true);
                        }
                        break;
                    }

                    if ((Dictionary.Last().Flags & FORTH_HIDDEN_MASK) == FORTH_HIDDEN_MASK) {
                        Hidden++;
                    }
                    
                    if (Dictionary.Last().Name.Equals(NONAME)) {
                        NoName++;
                    }

                    // Entries are removed from the end until only ndx remain, so everything
                    // defined after the target goes with it.
                    Dictionary.Remove(Dictionary.Last());
                    Entries++;
                }
            } else {
                DoOutput(ErrorMarker + "Cannot forget undefined Words.", true);
            }

            if (Hidden != 0 || NoName != 0) {
                // With int arguments after the format, this call resolves to the params overload,
                // which formats the counts.
                DoOutput("Forgot {0} Word(s) ({1} hidden, {2} nameless)", Entries, Hidden, NoName);
            } else {
                DoOutput("Forgot {0} Word(s)", Entries, Hidden, NoName);
            }
        }

        /// <summary>
        /// Returns a list of the dependencies of a specific word definition
        /// </summary>
        /// <param name="fi">The field describing the definition.</param>
        /// <returns>The list of dependencies.</returns>
        internal static List<string> GetDependencies(FieldInfo fi) {
            List<string> dependsList = new List<string>();
            // Every Depends attribute on the field adds one name; a field with none has no
            // dependencies.
            object[] Depends = (object[])fi.GetCustomAttributes(typeof(DependsAttribute), false);
            if (Depends != null) {
                foreach (Attribute da in Depends) {
                    dependsList.Add(((DependsAttribute)da).Word);
                }
            }
            return dependsList;
        }

        /// <summary>
        /// Returns the Name for a given defintion.
        /// </summary>
        /// <param name="fi">The field describing the definition.</param>
        /// <returns>The assigned name.</returns>
        internal static string GetWordName(FieldInfo fi) {
            object[] att = fi.GetCustomAttributes(typeof(WordNameAttribute), false);
            // Falls back to the field name when no WordName attribute is present.
            if (att != null && att.Length > 0)
                return ((WordNameAttribute)att[0]).Word;
            else
                return fi.Name;
        }

        /// <summary>
        /// Returns the Word Set for a given definition.
        /// </summary>
        /// <param name="fi">The field describing the definition.</param>
        /// <returns>The assigned Word Set.</returns>
        internal static WordSets GetWordSet(FieldInfo fi) {
            object[] att = fi.GetCustomAttributes(typeof(WordSetAttribute), false);
            if (att != null && att.Length > 0)
                return ((WordSetAttribute)att[0]).WordSet;
            else
                return WordSets.NONE;
        }

        /// <summary>
        /// Returns the Description for a given defintion.
        /// </summary>
        /// <param name="fi">The field describing the definition.</param>
        /// <returns>The assigned description.</returns>
        internal static string GetDescription(FieldInfo fi) {
            object[] att = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Falls back to the field name, not the word name, when no Description attribute is
            // present.
            if (att != null && att.Length > 0)
                return ((DescriptionAttribute)att[0]).Description;
            else
                return fi.Name;
        }

        /// <summary>
        /// Returns the Enum Text.
        /// </summary>
        /// <param name="t">The type of the enum.</param>
        /// <param name="value">The enum value.</param>
        /// <returns>The encapsulated string.</returns>
        internal static string GetDescription(Type t, Enum value) {
            FieldInfo fi = t.GetField(value.ToString());

            if (fi != null) {
                DescriptionAttribute attr = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attr != null) {
                    return attr.Description;
                }
            }

            // Falls back to the enum member's own name.
            return value.ToString();
        }

        /// <summary>
        /// Returns the Syntax for a given defintion.
        /// </summary>
        /// <param name="fi">The field describing the definition.</param>
        /// <returns>The assigned syntax (or Name to default to name).</returns>
        internal static string GetSyntax(FieldInfo fi) {
            object[] att = fi.GetCustomAttributes(typeof(SyntaxAttribute), false);
            if (att != null && att.Length > 0)
                return ((SyntaxAttribute)att[0]).Syntax;
            else
                return GetWordName(fi);
        }

        /// <summary>
        /// This Routine returns the Name of an Object's Field or Property from the passed in expression.
        /// </summary>
        /// <typeparam name="T">The Object to reference.</typeparam>
        /// <param name="action">The Expression describing a Field or Property.</param>
        /// <returns>The name of the Field or Property.</returns>
        public static string GetMemberName<T>(Expression<Func<T, object>> action) {
            // See: http://stackoverflow.com/questions/2011795/how-to-get-the-property-name-of-a-type-without-creating-an-object

            var expression = action as LambdaExpression;
            // A value-type member is boxed to object, which wraps the access in a Convert node, so
            // the member is found one level down.
            if (expression.Body is UnaryExpression) {
                var unaryExpression = (UnaryExpression)expression.Body;
                Expression operand = unaryExpression.Operand;
                if (ExpressionType.MemberAccess == operand.NodeType) {
                    //it must be a field
                    var memberAccessexpression = (MemberExpression)operand;
                    return memberAccessexpression.Member.Name;
                } else if (ExpressionType.Call == operand.NodeType) {
                    //it could be a function/method
                    var methodCallExpression = (MethodCallExpression)operand;
                    return methodCallExpression.Method.Name;
                }
            }
            else {
                var memberExpression = (MemberExpression)expression.Body;
                return memberExpression.Member.Name;
            }

            // Reached when the converted operand is neither a member access nor a method call.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// This Routine locates and returns the address of a given Dictionary Entry.
        /// </summary>
        /// <param name="Name"></param>
        /// <returns>The 32-bit address or -1 if a component was not found.</returns>
        public static int Locate(string Name) {
            int val;

            // A null or empty name is not found, and nothing is printed.
            if (String.IsNullOrEmpty(Name)) {
                return -1;
            }

            // Searching newest first lets a redefinition shadow older words with the same name,
            // and the match ignores case.
            foreach (var entry in Dictionary.Reverse<DictionaryEntry>()) {
                if (entry.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)) {
                    // Hidden words are skipped unless FindHidden is set.
                    if (FindHidden || (entry.Flags & FORTH_HIDDEN_MASK) != FORTH_HIDDEN_MASK) {
                        if ((entry.Flags & FORTH_HIDDEN_MASK) == FORTH_HIDDEN_MASK) {
                            Debug.Print("Returing Hidden Word '{0}'", entry.Name);
                        }
                        // The result is an address with offset 0 in local memory, not an index;
                        // use LocateI or A2I to get the index.
                        return Dictionary.IndexOf(entry) << 16;
                    }
                }
            }

            // No error is printed when the name parses as a number in the current BASE.
            if (BaseToDecimal(Name, BASE, out val) != 0) {
                DoOutput(string.Format(ErrorMarker + "'{0}' is undefined.", Name), true);
            }

            return -1;
        }

        /// <summary>
        /// An Overloaded Routine to Locate that obtains an Index instead of an Address, 
        /// </summary>
        /// <param name="name">Name of Dictionary Entry.</param>
        /// <returns>An Integer of the Index or -1.</returns>
        public static int LocateI(string name) {
            int val = Forth.Locate(name);

            if (val != -1) {
                return A2I(val);
            }
            else {
                return val;
            }
        }

        /// <summary>
        /// Advances the next C# virtual machine instruction
        /// </summary>
        public static void NEXT() {
        }

        /// <summary>
        /// Adds a new Dictionary Entry
        /// </summary>
        /// <param name="Name">The Name of the Word to Add.</param>
        /// <param name="Flags">IMMEDIATE or NONE.</param>
        internal static void AddForthWord(string Name, int Flags) {
            DictionaryEntry de = new DictionaryEntry(Name, Flags);
            Dictionary.Add(de);
        }

        /// <summary>
        /// This Converts a String to a Decimal Value in the specified Base.
        /// </summary>
        /// <param name="input">The String containing integer Text.</param>
        /// <param name="nBase">The Base to consider the text a member of.</param>
        /// <param name="result">The Decimal Value of the Converted Text.</param>
        /// <returns>The position that the Conversion failed at, 0 if successfull.</returns>
        internal static int BaseToDecimal(string input, int nBase, out int result) {
            result = 0;
            string charList = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            // A base outside 2 to 36 is treated as failing at the first character, by returning
            // the whole length.
            if (nBase < 2 || nBase > charList.Length) {
                return input.Length;
            }

            bool sign = false;
            if (input.StartsWith("-")) {
                sign = true;
                // A single leading minus is removed before the digits are read and applied to the
                // result afterwards.
                input = input.Substring(1);
            }

            for (int i = 0; i < input.Length; ++i) {
                // charList holds only upper-case letters, so lower-case digits such as "ff" are
                // rejected in any base.
                int ix = charList.IndexOf(input[i]);
                result = result * nBase;
                if (ix >= nBase || ix < 0) {
                    // Returns how many characters remain from the bad one; "12Z" in base 10 fails
                    // at index 2 and returns 1.
                    return input.Length - i;
                }

                // No range check is made, so a long digit string can exceed the range of int.
                result = result + ix;
            }

            if (sign) {
                result = result * -1;
            }

            return 0;
        }

        /// <summary>
        /// This Converts a String to a Decimal Value in the specified Base.
        /// </summary>
        /// <param name="input">The Decimal Value to be converted.</param>
        /// <param name="nBase">The Base to consider the text a member of.</param>
        /// <param name="result">The Converted Text of the Decimal Value.</param>
        /// <returns>True of False indicating if the conversion is possible to the requested Base.</returns>
        internal static bool DecimalToBase(int input, int nBase, out string result) {
            // Working in Int64 lets int.MinValue be negated without overflow.
            Int64 ii = input;
            result = string.Empty;
            string charList = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            if (nBase < 2 || nBase > charList.Length) {
                return false;
            }

            if (input == 0) {
                result = "0";
            } else {
                bool sign = false;

                if (ii < 0) {
                    sign = true;
                    ii *= -1;
                }

                StringBuilder builder = new StringBuilder();
                while (ii != 0) {
                    // Digits come out least significant first and are inserted at the front. 255
                    // in base 16 yields "FF", and -255 yields "-FF".
                    builder.Insert(0, charList[(int)(ii % nBase)]);
                    ii /= nBase;
                }

                if (sign) {
                    builder.Insert(0, "-");
                }
                result = builder.ToString();
            }

            return true;
        }

        /// <summary>
        /// This Converts a String to a Decimal Value in the specified Base.
        /// </summary>
        /// <param name="input">The Decimal Value to be converted.</param>
        /// <param name="nBase">The Base to consider the text a member of.</param>
        /// <param name="result">The Converted Text of the Decimal Value.</param>
        /// <returns>True or False indicating if the conversion is possible to the requested Base.</returns>
        internal static string DecimalToBase(int input, int nBase) {
            string s = string.Empty;
            DecimalToBase(input, nBase, out s);
            return s;
        }

        /// <summary>
        /// Add's the Appropriate Prefix for a Number. Prefix is model after 'NASM' syntax.
        /// </summary>
        /// <param name="number"></param>
        /// <param name="Base"></param>
        /// <returns></returns>
        public static string NumericPrefix(string number, int Base) {
            switch (Base) {
                case 2:
                    // The prefix goes after a leading minus, so "-FF" in base 16 becomes "-0xFF".
                    // Bases other than 2, 8 and 16 get no prefix.
                    return number.Insert(number.IndexOf('-') == 0 ? 1 : 0, "0b");
                case 8:
                    return number.Insert(number.IndexOf('-') == 0 ? 1 : 0, "0");
                case 10:
                    return number;
                case 16:
                    return number.Insert(number.IndexOf('-') == 0 ? 1 : 0, "0x");
                default:
                    return number;
            }
        }

        /// <summary>
        /// Passes the command on to the OnGotoXYEvent.
        /// </summary>
        /// <param name="x">The X coordinate to move to.</param>
        /// <param name="y">The Y coordinate to move to.</param>
        internal static void DoOnGotoXY(int x, int y) {
            if (OnGotoXYEvent != null) {
                OnGotoXYEvent(x, y);
            }
        }

        /// <summary>
        /// Passes the output on to the OnOutputEvent.
        /// </summary>
        /// <param name="txt">The text to output.</param>
        /// <param name="line">A flag indicating if a new line should be added at the end.</param>
        internal static void DoOutput(string txt, bool line = false) {
            // With no handler attached, output is silently dropped.
            if (OnOutputEvent != null) {
                OnOutputEvent(txt, line);
            }
        }

        /// <summary>
        /// An Overloaded Helper routine to concatenate a format string.
        /// </summary>
        /// <param name="format">The Format containing zero or more tokens.</param>
        /// <param name="args">Zero or More arguments to plug in the Format String.</param>
        internal static void DoOutput(string format, params object[] args) {
            // Unlike the other overload, this invokes OnOutputEvent without checking for a
            // handler, so a handler must be attached before this is called.
            OnOutputEvent(string.Format(format, args), false);
        }

        /// <summary>
        /// Routine to Fetch a String from Memory.
        /// </summary>
        /// <param name="start">The Memory Address.</param>
        /// <param name="length">The Length of the String.</param>
        /// <param name="remove">Removes the String from it's location.</param>
        /// <returns>The enumerated String.</returns>
        internal static string FetchWord(int start, int length, bool remove = false) {
            string result = String.Empty;
            int Block = A2M(start);

            // Any address below I2A(1), that is below 0x10000, is read as a plain offset into
            // STRING_BUFFER. MEM_PRM and MEM_WRD addresses are negative, so they also take this
            // branch, and masking with MTM leaves the buffer position.
            if (start < I2A(1)) {
                for (int i = 0; i < length; i++) {
                    result = result + STRING_BUFFER[(start & MTM) + i].ToString();
                }
            }
            else {
                for (int i = 0; i < length; i++) {
                    switch (Block) {
                        case MEM_DEF:
                            // Each character is one byte of a definition cell. The cell comes from
                            // A2D and the byte from start % 4, so four consecutive addresses walk
                            // through one cell.
                            result = result + ((char)new Int32ByteUnion(Dictionary[A2I(start)].Definition[A2D(start)])[start % 4]).ToString();
                            break;
                        case MEM_RSP:
                            DoOutput("MemoryType 1 Not Implemented");
                            break;
                        case MEM_PRM:
                            DoOutput("MemoryType 2 Not Implemented");
                            break;
                        case MEM_WRD:
                            result = result + STRING_BUFFER[A2A(start)].ToString();
                            break;
                        default:
                            break;
                    }
                    // Advances one byte address per character, so a string may run across several
                    // cells of the same entry.
                    start++;
                }
            }

            // Removal only trims STRING_BUFFER when the string ends exactly at the end of the
            // buffer. A string in the middle stays where it is, and the error is suppressed when
            // start or length is 0.
            if ((start < I2A(1)) && remove == true) {
                if (remove == true) {
                    if (A2A(start) + length == STRING_BUFFER.Count) {
                        for (int i = 0; i < result.Length; i++) {
                            STRING_BUFFER.RemoveAt(STRING_BUFFER.Count - 1);
                        }
                    }
                    else {
                        if ((start != 0) && (length != 0)) {
                            DoOutput(ErrorMarker + "Cannot remove String inside the Word Buffer.");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Initializes the Dictionary (Kernel), Stacks, and other control/modal settings to a known start state
        /// </summary>
        public static void InitForth() {
            RETURN_STACK.Clear();
            PARAM_STACK.Clear();
            STRING_BUFFER.Clear();
            FPARAM_STACK.Clear();
            START_TICKS = DateTime.Now.Ticks;
        }

        internal static void Init() {
            // QUIT runs only when it is defined; otherwise Locate prints an undefined-word error.
            if (Forth.Locate("QUIT") != -1) {
                Forth.esi = 4;
                Words.QUIT.Value.Invoke();
            }
        }

        /// <summary>
        /// This routine converts an integer Index into a 32-bit Address
        /// </summary>
        /// <param name="ndx">The index to convert to.</param>
        /// <returns>An address starting address.</returns>
        internal static int I2A(int ndx) {
            // An address holds the dictionary index in bits 16 to 29 and a byte offset in the low
            // 16 bits. The mask clears the two memory-type bits, so I2A(5) is 0x00050000, and an
            // index of 16384 or more wraps into lower indices.
            return (ndx << 16) & MTM;
        }

        /// <summary>
        /// This routine converts a 32-bit Address an integer Index.
        /// </summary>
        /// <param name="adr">The 32-bit Address.</param>
        /// <returns>The Index into the Dictionary.</returns>
        internal static int A2I(int adr) {
            // The memory type is stripped before shifting, so the same slot in any memory space
            // yields the same index; 0x00050018 gives 5.
            return (adr & MTM) >> 16;
        }

        /// <summary>
        /// This routine converts a 32-bit Address an integer Index.
        /// </summary>
        /// <param name="adr">The 32-bit Address.</param>
        /// <returns>The Index into the Sub-Component.</returns>
        internal static int A2A(int adr) {
            // Keeps the index and offset together. For string-buffer addresses this is the
            // character position in STRING_BUFFER.
            return (adr & MTM);
        }

        /// <summary>
        /// This routine converts a 32-bit Address an integer Index.
        /// </summary>
        /// <param name="adr">The 32-bit Address.</param>
        /// <returns>The Index into the Dictionary Range.</returns>
        internal static int A2M(int adr) {
            // NOTMTM is 0xC0000000, so this keeps only the memory-type bits. The result compares
            // directly against MEM_DEF, MEM_RSP, MEM_PRM and MEM_WRD.
            return (adr & (int)NOTMTM);
        }

        /// <summary>
        /// This routine converts a Memory Address and Type into a relative address.
        /// </summary>
        /// <param name="adr">The 32-bit Memory Address.</param>
        /// <param name="mt">The Memory Type as Above.</param>
        /// <returns>The relative address.</returns>
        internal static int M2A(int adr, int mt) {
            return adr % (mt << 30);
        }

        /// <summary>
        /// This Routine converts a 32-bit Address an integer Definition Index.
        /// </summary>
        /// <param name="adr">The 32-bit Address.</param>
        /// <returns>The Index into the Dictionary.</returns>
        internal static int A2D(int adr) {
            // Converts the byte offset into a cell index; 0x00050018 gives 24 / 4 = 6.
            return (adr % 65536) / 4;
        }

        /// <summary>
        /// Pops an integer value from the Stack corresponding to Parameter Memory. Once this is completed the value no longer exists.
        /// </summary>
        /// <returns>An integer value.</returns>
        internal static int POP_P_STACK() {
            // An empty stack is reported and -1 is returned instead of throwing, so execution
            // continues with that value.
            if (PARAM_STACK.Count == 0) {
                Forth.DoOutput(ErrorMarker + "Cannot Pop from Empty Parameter Stack.", true);
                return -1;
            }
            else {
                return PARAM_STACK.Pop();
            }
        }

        /// <summary>
        /// Pops an integer value from the Stack corresponding to Parameter Memory. Once this is completed the value no longer exists.
        /// </summary>
        /// <returns>An integer value.</returns>
        internal static uint POP_P_STACK_2U() {
            if (PARAM_STACK.Count == 0) {
                Forth.DoOutput(ErrorMarker + "Cannot Pop from Empty Parameter Stack.", true);
                // On an empty stack this returns all bits set, the unsigned view of -1.
                return 0xFFFFFFFF;
            }
            else {
                return (uint)PARAM_STACK.Pop();
            }
        }

        /// <summary>
        /// Pops an integer value from the Stack corresponding to Return Memory. Once this is completed the value no longer exists.
        /// </summary>
        /// <returns>An integer value.</returns>
        internal static int POP_R_STACK() {
            if (RETURN_STACK.Count == 0) {
                Forth.DoOutput(ErrorMarker + "Cannot Pop from Empty Return Stack.", true);
                return -1;
            }
            else {
                return RETURN_STACK.Pop();
            }
        }

        /// <summary>
        /// Pops a FLoating Point from the Stack corresponding to Paramter Memory. Once this is completed the value no longer exists.
        /// </summary>
        /// <returns>A double precision floating point value.</returns>
        internal static double POP_F_STACK() {
            if (FPARAM_STACK.Count == 0) {
                Forth.DoOutput(ErrorMarker + "Cannot Pop from Empty Floating Point Stack.", true);
                // NaN is returned for an empty floating point stack after the error is reported.
                return double.NaN;
            }
            else {
                return FPARAM_STACK.Pop();
            }
        }

        /// <summary>
        /// Gets and Removes 2 32 Bit References on the Stack.
        /// </summary>
        /// <param name="reg1">LSW</param>
        /// <param name="reg2">MSW</param>
        internal static void POP_2_R_STACK(out int reg1, out int reg2) {
            // The first value popped is the one pushed most recently.
            reg1 = POP_R_STACK();
            reg2 = POP_R_STACK();
        }

        /// <summary>
        /// Pops a signed 64 Bit Long from the Stack corresponding to Paramter Memory. Once this is completed the value no longer exists.
        /// </summary>
        /// <returns>4 32-bit integers, extended to a 64 bit address.</returns>
        internal static long POP_P_STACK_2D() {
            // The high word is popped first because PUSH_D2P_STACK pushes the low word first,
            // which leaves the high word on top.
            int msw = POP_P_STACK();
            int lsw = POP_P_STACK();
            // The low word is cast through uint so a negative lsw does not sign-extend over the
            // high half; msw 1 and lsw 2 give 0x0000000100000002.
            long result = ((long)(uint)msw << 32) | (uint)lsw;

            // BitConverter builds the same value from bytes in host order, which matches the shift
            // form on little-endian hosts. A mismatch halts in an attached debugger.
            if (result != CheckBitConverter(msw, lsw)) {
                Debugger.Break();
            }

            return result;
        }

        private static Int64 CheckBitConverter(int msw, int lsw) {
            List<byte> b = new List<byte>();
            b.AddRange(BitConverter.GetBytes(lsw));
            b.AddRange(BitConverter.GetBytes(msw));
            Int64 val = BitConverter.ToInt64(b.ToArray(), 0);
            return val;
        }

        private static UInt64 CheckBitConverterU(int msw, int lsw) {
            List<byte> b = new List<byte>();
            b.AddRange(BitConverter.GetBytes(lsw));
            b.AddRange(BitConverter.GetBytes(msw));
            UInt64 val = BitConverter.ToUInt64(b.ToArray(), 0);
            return val;
        }

        /// <summary>
        /// Pops a signed 64 Bit Long from the Stack corresponding to Paramter Memory. Once this is completed the value no longer exists.
        /// </summary>
        /// <returns>4 32-bit integers, extended to a 64 bit address.</returns>
        internal static ulong POP_P_STACK_2UD() {
            int msw = POP_P_STACK();
            int lsw = POP_P_STACK();
            ulong result = ((ulong)(uint)msw << 32) | (uint)lsw;

            if (result != CheckBitConverterU(msw, lsw)) {
                Debugger.Break();
            }

            return result;
        }

        /// <summary>
        /// Pushes an integer value onto the Stack corresponding to Paramter Memory.
        /// </summary>
        /// <param name="dat">The integer value to push.</param>
        internal static void PUSH_P_STACK(int dat) {
            PARAM_STACK.Push(dat);
        }

        /// <summary>
        /// Pushes an unsigned integer value onto the Stack corresponding to Paramter Memory.
        /// </summary>
        /// <param name="dat">The unsigned integer value to push.</param>
        internal static void PUSH_U2P_STACK(uint dat) {
            PARAM_STACK.Push((int)dat);
        }

        /// <summary>
        /// Extends a 64 Bit Long into 2 32 Bit References on the Stack.
        /// </summary>
        /// <param name="dat">The 64 bit Integer.</param>
        internal static void PUSH_D2P_STACK(long dat) {
            // The low half goes on first so the high half ends on top, which is the order
            // POP_P_STACK_2D expects; 0x0000000100000002 pushes 2 and then 1.
            PUSH_P_STACK((int)(dat & 0x00000000FFFFFFFF));
            PUSH_P_STACK((int)(dat >> 32));
        }

        /// <summary>
        /// Extends a 64 Bit Long into 2 32 Bit References on the Stack.
        /// </summary>
        /// <param name="dat">The 64 bit Integer.</param>
        internal static void PUSH_UD2P_STACK(ulong dat) {
            // Same order as PUSH_D2P_STACK, so POP_P_STACK_2UD recovers the value.
            PUSH_P_STACK((int)(dat & 0x00000000FFFFFFFF));
            PUSH_P_STACK((int)(dat >> 32));
        }

        /// <summary>
        /// Pushes an integer value onto the Stack corresponding to Return Memory.
        /// </summary>
        /// <param name="reg">The integer value to push.</param>
        internal static void PUSH_R_STACK(int reg) {
            RETURN_STACK.Push(reg);
        }

        /// <summary>
        /// Pushes a floating point value onto the Stack corresponding to to Parameter Memory.
        /// </summary>
        /// <param name="dat">The floating point value to push.</param>
        internal static void PUSH_F_STACK(double dat) {
            FPARAM_STACK.Push(dat);
        }

        /// <summary>
        /// 'Bumps' the next two object pointers to the top of the stack.
        /// </summary>
        /// <param name="reg1">ESI</param>
        /// <param name="reg2">EAX</param>
        internal static void PUSH_2_R_STACK(int reg1, int reg2) {
            // reg2 ends on top, so POP_2_R_STACK hands it back in reg1. Pushing (a, b) and then
            // popping gives reg1 = b and reg2 = a.
            PUSH_R_STACK(reg1);
            PUSH_R_STACK(reg2);
        }

        /// <summary>
        /// Routine returning Avaialbility of Input Characters.
        /// </summary>
        internal static bool DoInputAvailable() {
            // If we are still loading libraries.
            if (!Forth.AllLibrariesLoaded) {
                // While libraries are still being fed, input is always reported as available, so
                // library text keeps flowing without a host.
                return true;
            }
            else if (OnKeyAvailableEvent != null) {
                // Characters already queued count as available even when the host reports none.
                return OnKeyAvailableEvent() || (input.Count > 0);
            }

            return false;
        }

        /// <summary>
        /// Routine to implement a Status Reporter when using the Forth Console Interface.
        /// </summary>
        internal static char DoInputChar(bool buffer = true) {
            char result = '\0';

            // Run 'till the application shutdown's.
            do {
                // If we are still loading libraries.
                if (!Forth.AllLibrariesLoaded && input.Count == 0) {
                    // If this is the first time we are outputting this library.
                    if (LibraryPtr == 0 && LibraryNdx < Libraries.Count) {
                        // Each library string is read from its static field once, when the pointer
                        // is at its start.
                        Library = (string)Libraries[LibraryNdx].GetValue(null);
                    }

                    // Output the whole of the Library.
                    if (LibraryPtr < Library.Length) {
                        // Library text is queued one character per call, and only when the queue
                        // is empty, so anything already queued is consumed first.
                        input.Enqueue(Library[LibraryPtr++]);
                    }
                    else {
                        // Move the Ptr to the begining of the next Library.
                        LibraryPtr = 0;

                        // Increment the Index to the New Open Library
                        LibraryNdx++;

                        // Are all the Libraries Loaded?
                        AllLibrariesLoaded = LibraryNdx == Libraries.Count;

                        // If all the libraries are currently loaded
                        if (AllLibrariesLoaded) {
                            DumpMissingWordSetInfo();
                            // The count covers every dictionary entry, both built-in and
                            // library-defined.
                            DoOutput(string.Format(" · Loaded: {0} Words.", Forth.Dictionary.Count), true);

                            // Output some text to prompt the User that they can input text generally.
                            DoOutput(String.Empty, true);
                            DoOutput(Forth.OkMarker);

                            // Get the Path to the CommandLine parameters (the application itself is the 1st param)
                            List<string> StartupPath = new List<string>();
                            // The first command-line argument is the program itself and is
                            // skipped. Only arguments ending in ".f" are queued, each as a
                            // LOAD-FILE command, and only after all libraries are in.
                            foreach (string arg in Environment.GetCommandLineArgs().Skip(1)) {
                                if (arg.EndsWith(".f", StringComparison.OrdinalIgnoreCase)) {
                                    // Output Formatted Steup
                                    StartupPath.Add(string.Format("CR CR LOAD-FILE \"{0}\" CR\n", arg));
                                }
                            }

                            foreach (string stp in StartupPath) {
                                foreach (char ch in stp) {
                                    input.Enqueue(ch);
                                }
                            }
                        }
                    }

                    // Set Built-In boundry.
                    BUILT_IN = Forth.I2A(Forth.Dictionary.Count - 1);
                }
                else {
                    // Report that the Input Routine is waiting from the Library.
                    if (OnGetKeyEvent != null && OnKeyAvailableEvent != null) { 
                        // Pumps the host while it reports keys, so OnGetKeyEvent is expected to
                        // fill the input queue.
                        while (OnKeyAvailableEvent()) {
                            OnGetKeyEvent(buffer);
                        }
                    }
                }

                // Return any aviable input to the Stream.
                if (input.Count > 0) {
                    return input.Dequeue();
                }

                // @note This was a "Busy Wait" loop, in this case it's ok because the end of the Forth content is an open terminal call.
            } while (result == '\0');

            // This will only occur on shutdown.
            return result;
        }

        /// <summary>
        /// This Routine Dumps the location of every missing WordSet Field.
        /// </summary>
        static void DumpMissingWordSetInfo(){
            bool found = false;

            Debug.Print("[WordSetInfo]");

            foreach (DictionaryEntry w in Forth.Dictionary) {
                found = false;

                // Search Library
                foreach (FieldInfo fi in typeof(Library).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
                    // This match is case-sensitive, unlike Locate.
                    if (GetWordName(fi).Equals(w.Name)) {
                        if (GetWordSet(fi) != WordSets.NONE) {
                            found = true;
                            break;
                        }
                    }
                }

                foreach (FieldInfo fi in typeof(Words).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) {
                    if (GetWordName(fi).Equals(w.Name)) {
                        if (GetWordSet(fi) != WordSets.NONE) {
                            found = true;
                            break;
                        }
                    }
                }

                // A word counts as covered if either class has a field with the same name whose
                // WordSet is not NONE.
                if (!found) {
                    Debug.Print("{0} is missing a WordSet Attribute", w.Name);
                }
            }
        }

        /// <summary>
        /// Adds all Built-In Forth Words to the Dictionary
        /// </summary>
        private static void AddBuiltInWords() {
            EnumerateBuiltInWords();

            Debug.Print("; Initializing and Adding Forth Words to Dictionary.");
            foreach (var lde in LazyDictionary) {
                // Reading Value constructs each entry here, in the dependency order that
                // EnumerateBuiltInWords produced.
                Dictionary.Add(lde.Value);
                LoadedWords.Add(lde.Value.Name);

                if (lde.Value.Name.Equals("STATE")) {
                    // Each variable word keeps its value in definition cell 6, so its address is
                    // the entry index shifted into the upper half plus byte offset 24. For an
                    // entry at index 5 that gives 0x00050018, and the properties read it back as
                    // Definition[24 / 4].
                    STATE_ADDRESS = (Dictionary.IndexOf(Dictionary.Last()) << 16) + 6 * 4;
                }
                if (lde.Value.Name.Equals("DP")) {
                    DP_ADDRESS = (Dictionary.IndexOf(Dictionary.Last()) << 16) + 6 * 4;
                }
                if (lde.Value.Name.Equals("LATEST")) {
                    LATEST_ADDRESS = (Dictionary.IndexOf(Dictionary.Last()) << 16) + 6 * 4;
                }
                if (lde.Value.Name.Equals("BASE")) {
                    BASE_ADDRESS = (Dictionary.IndexOf(Dictionary.Last()) << 16) + 6 * 4;
                }
                if (lde.Value.Name.Equals("TRACE")) {
                    TRACE_ADDRESS = (Dictionary.IndexOf(Dictionary.Last()) << 16) + 6 * 4;
                }
                if (lde.Value.Name.Equals("SPAN")) {
                    SPAN_ADDRESS = (Dictionary.IndexOf(Dictionary.Last()) << 16) + 6 * 4;
                }
            }

            // Words is resolved before Library, and both share LoadedWords. Library text can
            // therefore rely on Words definitions, but a Words field that depends on a Library
            // name never resolves.
            EnumerateForthWords(typeof(Words).GetFields(BindingFlags.Static | BindingFlags.NonPublic));
            EnumerateForthWords(typeof(Library).GetFields(BindingFlags.Static | BindingFlags.NonPublic));
        }

        /// <summary>
        /// This Routine loads native and some (in cases of no dependency) compiled 'Forth' words into the Kernel's shadow Dictionary.
        /// </summary>
        private static void EnumerateBuiltInWords() {
            FieldInfo[] fields = typeof(Words).GetFields(BindingFlags.Static | BindingFlags.NonPublic);
            int prevCount = -1;
            int kpass = 1;
            globalpass++;
            int count = 0;

            LazyDictionary.Add(Words.XYYZ);
            // The seed entry is recorded under its Description attribute, while later words are
            // recorded under GetWordName.
            LoadedWords.Add(GetDescription(typeof(Words).GetField("XYYZ", BindingFlags.Static | BindingFlags.NonPublic)));

            // Passes repeat until one adds nothing. A word is queued only after every name in its
            // Depends attributes, so LazyDictionary ends up in dependency order. Words with unmet
            // or circular dependencies are left out.
            while (prevCount != LoadedWords.Count) {
                prevCount = LoadedWords.Count;
                // Reset count
                count = 0;

                Debug.Print("[Pass_{0}.{1}]", globalpass, kpass++);
                foreach (FieldInfo fi in fields) {
                    // Type.Name drops generic arguments and gives "Lazy`1", so this test accepts a
                    // Lazy field of any element type.
                    if (fi.FieldType.Name.Equals(typeof(Lazy<DictionaryEntry>).Name)) {

                        // Count a WORD
                        count++;

                        // Get the description
                        string Description = GetWordName(fi);

                        if (LoadedWords.Contains(Description)) {
                            continue;
                        }

                        List<string> missing = new List<string>(GetDependencies(fi));
                        bool HasDependencies = true;
                        // When this finishes, missing holds only the unmet names, for the debug
                        // message.
                        foreach (string d in GetDependencies(fi)) {
                            if (!LoadedWords.Contains(d)) {
                                HasDependencies = false;
                            }
                            else {
                                missing.Remove(d);
                            }
                        }

                        if (HasDependencies) {
                            LazyDictionary.Add((Lazy<DictionaryEntry>)fi.GetValue(null));
                            LoadedWords.Add(Description);
                        }
                        else {
                            Debug.Print("; Could not (yet) load {0} due to unresolved Dependency on {1}.", Description, String.Join(", ", missing));
                        }
                    }
                }

                if (prevCount != LoadedWords.Count) {
                    Debug.Print("; Loaded {0} of the available Forth Words.", LoadedWords.Count - prevCount);
                }
            }

            // count holds the Lazy fields seen in the final pass and is compared against every
            // name recorded so far.
            if (LoadedWords.Count != count) {
                Debug.Print("Error: Mismatch between loaded Forth Words and available Forth Words.");
            }
            else {
                Debug.Print("; All available Forth Words are loaded.");
            }
        }

        /// <summary>
        /// Iterates Forth Words for Evaluation and Registration as a Dependency of the Dictionary.
        /// </summary>
        /// <param name="fis">The list of available forth fields.</param>
        private static void EnumerateForthWords(FieldInfo[] fis) {
            int prevCount = -1;
            int bpass = 1;
            globalpass++;
            int current = LoadedWords.Count;

            // These are the same fixed-point passes as in EnumerateBuiltInWords, but over string
            // fields. Each resolved field is appended to Libraries in dependency order, and its
            // text is later fed through DoInputChar.
            while (prevCount != LoadedWords.Count) {
                prevCount = LoadedWords.Count;
                current = LoadedWords.Count;
                Debug.Print("[Pass_{0}.{1}]", globalpass, bpass++);
                foreach (FieldInfo fi in fis) {
                    if (fi.FieldType.Name.Equals(typeof(string).Name)) {
                        string Description = GetWordName(fi);

                        if (LoadedWords.Contains(Description)) {
                            continue;
                        }

                        List<string> missing = new List<string>(GetDependencies(fi));
                        bool HasDependencies = true;
                        foreach (string d in GetDependencies(fi)) {
                            if (!LoadedWords.Contains(d)) {
                                HasDependencies = false;
                            }
                            else {
                                missing.Remove(d);
                            }
                        }

                        if (HasDependencies) {
                            current++;
                            Libraries.Add(fi);
                            LoadedWords.Add(Description);
                        }
                        else {
                            Debug.Print("; Could not (yet) load {0} due to unresolved Dependency on {1}.", Description, String.Join(", ", missing));
                        }
                    }
                }

                if (prevCount != LoadedWords.Count) {
                    Debug.Print("; Loaded {0} of the available Forth Words.", LoadedWords.Count - prevCount);
                }
            }

            if (LoadedWords.Count != current) {
                Debug.Print("Error: Mismatch between loaded Forth Words and available Forth Words.");
            }
            else {
                Debug.Print("; All available Forth Words are loaded.");
            }
        }

        /// <summary>
        /// This Routine skips over Forth '\' pseudo-comments from the input stream.
        /// </summary>
        /// <returns>A non-whitespace character in the input stream.</returns>
        internal static char SkipComment() {

            // Get initial input character.
            char result = DoInputChar();

            // While we are inside an incomplete comment.
            do {
                // Read input while we havn't met a terminator condition.
                for (; !(!char.IsWhiteSpace(result) && result != '\0' && result != '\t') || result == '\r'; result = DoInputChar(true)) {
                }

                // If we hit a valid comment character.
                if (result == '\\') {

                    // Read in the rest of a line comment.
                    for (; result != '\n'; result = DoInputChar(true)) {
                    }

                    // Get the next character.
                    result = DoInputChar(true);

                    // CR characters after the newline are skipped. If the next line also starts
                    // with a backslash, the outer loop consumes it as well.
                    for (; result == '\r'; result = DoInputChar(true)) {
                    }
                }
            } while (result == '\\');

            // The character returned is either the first of the next token or whitespace that
            // follows a comment line.
            return result;
        }

        /// <summary>
        /// Retrieves the contents of an internet URL as a string.
        /// </summary>
        /// <param name="url">The url to retrieve.</param>
        /// <returns>The page contents as a string.</returns>
        internal static string GetWebPage(System.Uri url) {
            return Forth.GetWebPage(url, null, null);
        }

        /// <summary>
        /// Retrieves the contents of an internet URL as a string.
        /// </summary>
        /// <param name="url">The url to retrieve.</param>
        /// <param name="UserName">Authitication User</param>
        /// <param name="Password">Authitication Password</param>
        /// <returns>The page contents as a string.</returns>
        internal static string GetWebPage(System.Uri url, string UserName, string Password) {
            StringBuilder sb = new StringBuilder();

            try {
                byte[] buf = new byte[8192];
                // Create the request object.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                // Credentials are attached only when a user name or password is given.
                if (!String.IsNullOrEmpty(UserName) || !String.IsNullOrEmpty(Password)) {
                    req.Credentials = new NetworkCredential(UserName, Password);
                    req.PreAuthenticate = true;
                }

                // Get the response.
                using HttpWebResponse resp = (HttpWebResponse)req.GetResponse();

                // Get the stream object.
                using Stream strm = resp.GetResponseStream();

                // Output Status
                Forth.DoOutput("{0} {1}\r\n", (int)resp.StatusCode, resp.StatusDescription);

                // Get the contents.
                string tmpString = null;
                int count = 0;
                Decoder utf8 = Encoding.UTF8.GetDecoder();
                // Sized for the most characters a full buffer can decode to, so GetChars cannot
                // overrun it.
                char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buf.Length)];

                do {
                    // Fill the buffer with data.
                    count = strm.Read(buf, 0, buf.Length);

                    // Make sure we read some data.
                    if (count != 0) {
                        // Translate from bytes to text, keeping a character split between reads for the next one.
                        tmpString = new string(chars, 0, utf8.GetChars(buf, 0, count, chars, 0));

                        // Continue building the string.
                        sb.Append(tmpString);
                    }
                }
                while (count > 0); // Any more data to read?

                // Close the stream object.
                strm.Close();

                // Close the response object.
                resp.Close();
            }
            catch (Exception ex) {
                // Debug the Error, Return a null value.
                Debug.Print(ex.Message);
                // Any failure, including an error status that makes GetResponse throw, yields null
                // after the message goes to debug output.
                return null;
            }
            return sb.ToString();
        }
    }
}
