/*
 * Text writer that sends everything it is given to Debug output, so it prints only in builds where
 * Debug calls are compiled in.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace ClosedCAVE.Helper {
    internal class DebugWriter : TextWriter {
        public override void Write(bool pValue) {
            Debug.Write(pValue);
        }

        public override void Write(char pValue) {
            Debug.Write(pValue);
        }

        public override void Write(char[] pBuffer) {
            Debug.Write(new String(pBuffer));
        }

        /// <summary>
        /// Copies just the requested slice before writing; a count of zero or less writes nothing.
        /// </summary>
        public override void Write(char[] pSourceBuffer, int pSourceIndex, int pCount) {
            if (pCount > 0) {
                var heapArray = new char[pCount];
                Array.Copy(pSourceBuffer, pSourceIndex, heapArray, 0, pCount);
                Debug.Write(new String(heapArray));
            }
        }

        public override void Write(decimal pValue) {
            Debug.Write(pValue);
        }

        public override void WriteLine(string pFormat, params object[] pArgs) {
            Debug.WriteLine(pFormat, pArgs);
        }

        /// <summary>
        /// Reports UTF-8 to callers.
        /// </summary>
        public override Encoding Encoding { get { return Encoding.UTF8; } }
    }
}
