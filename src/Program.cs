using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SharpForth {
    /// <summary>
    /// The console start: wires the kernel's events to the console and runs QUIT.
    /// </summary>
    internal static class Program {
        /// <summary>
        /// The console's input lines, read on a thread of their own so that the kernel can ask whether any is waiting;
        /// one is handed on only when the kernel has used up what it was given (file contents that LOAD-FILE queues come first).
        /// </summary>
        private static readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

        /// <summary>
        /// The line that is waiting to be handed to the kernel.
        /// </summary>
        private static string NextLine = null;

        internal static void Main() {
            Forth.OnOutputEvent += (txt, line) => {
                if (txt == Forth.CLsMarker) {
                    Console.Clear();
                } else if (line) {
                    Console.WriteLine(txt);
                } else {
                    Console.Write(txt);
                }
            };
            Forth.OnGotoXYEvent += Console.SetCursorPosition;
            Forth.OnKeyAvailableEvent += () => Forth.input.Count == 0 && (NextLine != null || Lines.TryTake(out NextLine, 100));
            Forth.OnGetKeyEvent += (buffer) => {
                foreach (char ch in NextLine + "\n") {
                    Forth.input.Enqueue(ch);
                }
                NextLine = null;
            };

            new Thread(() => {
                string line;
                while ((line = Console.ReadLine()) != null) {
                    Lines.Add(line);
                }
                Lines.Add("BYE");
            }) { IsBackground = true }.Start();

            ClickOnceUpdater.AutoUpdate();
            Forth.Init();
        }
    }
}
