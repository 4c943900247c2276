using System;

namespace SharpForth
{
    /// <summary>
    /// The values of STATE.
    /// </summary>
    internal static class Compilation
    {
        internal const int COMPILE_MODE = Forth.COMPILE_MODE;
        internal const int INTERPRET_MODE = Forth.IMMEDIATE_MODE;
    }

    /// <summary>
    /// A cell seen as its four bytes, byte 0 being the low byte.
    /// </summary>
    internal class Int32ByteUnion : IDisposable
    {
        public int iVal;

        public Int32ByteUnion(int value)
        {
            iVal = value;
        }

        /// <summary>
        /// The index must be 0 to 3; byte 0 of 0x11223344 is 0x44.
        /// </summary>
        public byte this[int index]
        {
            get { return (byte)(iVal >> (index * 8)); }
            // Clears the chosen byte before ORing in the new one; setting byte 1 of 0x11223344 to
            // 0xAB gives 0x1122AB44.
            set { iVal = (iVal & ~(0xFF << (index * 8))) | (value << (index * 8)); }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Thrown by ABORT and ABORT"; QUIT reports it and resets the interpreter.
    /// </summary>
    public class AbortException : Exception
    {
        public int Code { get; private set; }

        public AbortException(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}
