/*
 * Walks an index array of triangles, a triangle strip or a triangle fan one triangle at a time,
 * and gives the three vertex indices of the current triangle. Init must run first. It sets a start
 * offset for each mode so that the first MoveNext lands on the first triangle. The VertexIndex
 * properties then read the array at the offset MoveNext has reached.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace ClosedCAVE.Graphic
{
    public class TriangleEnumerator : IEnumerator<int>
    {
        private ushort[] mIndices;
        private BeginMode mMode;
        private int mIndicesIdx; //linear for triangles and triangle strip, feed triangles for triangle fan
        private int mTriangleIdx;
        /// <summary>
        /// Throws for any mode other than the three triangle modes. Each start offset sits one step
        /// before the first triangle of its mode.
        /// </summary>
        public void Init(ushort[] pIndices, BeginMode pMode)
        {
            mIndices = pIndices;
            mMode = pMode;
            mTriangleIdx = 0;
            switch (mMode)
            {
                case BeginMode.Triangles:
                    mIndicesIdx = -3;
                    break;
                case BeginMode.TriangleStrip:
                    mIndicesIdx = -1;
                    break;
                case BeginMode.TriangleFan:
                    mIndicesIdx = 0;
                    break;
                default:
                    throw new ArgumentException("The only supported modes are 'Triangles', 'TriangleStrip', 'TriangleFan'");
            }
        }
        /// <summary>
        /// Counts MoveNext calls, so it is 1 while the first triangle is current.
        /// </summary>
        public int Current
        {
            get { return mTriangleIdx; }
        }
        public UInt16 VertexIndex0
        {
            get
            {
                switch (mMode)
                {
                    // A fan uses index 0 as the first vertex of every triangle.
                    case BeginMode.TriangleFan: return mIndices[0];
                    default: return mIndices[mIndicesIdx];
                }
            }
        }
        public UInt16 VertexIndex1
        {
            get
            {
                switch (mMode)
                {
                    case BeginMode.TriangleFan: return mIndices[mIndicesIdx];
                    default: return mIndices[mIndicesIdx + 1];
                }
            }
        }
        public UInt16 VertexIndex2
        {
            get
            {
                switch (mMode)
                {
                    case BeginMode.TriangleFan: return mIndices[mIndicesIdx + 1];
                    default: return mIndices[mIndicesIdx + 2];
                }
            }
        }
        public bool MoveNext()
        {
            mTriangleIdx++;
            switch (mMode)
            {
                case BeginMode.Triangles:
                    // Each call checks that the last index of the new triangle exists. Six
                    // Triangles indices give two triangles. Five strip indices give three, at
                    // offsets 0 to 2. Five fan indices give three, at offsets 1 to 3.
                    mIndicesIdx += 3; return (mIndicesIdx + 2) < mIndices.Length;
                case BeginMode.TriangleStrip:
                    mIndicesIdx++; return (mIndicesIdx + 2) < mIndices.Length;
                case BeginMode.TriangleFan:
                    mIndicesIdx++; return (mIndicesIdx + 1) < mIndices.Length;
                default: return false;
            }
        }
        /// <summary>
        /// Restarts at the per-mode start offset set by Init, with the triangle counter.
        /// </summary>
        public void Reset()
        {
            Init(mIndices, mMode);
        }
        #region IEnumerator<int> Members
        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }
        public void Dispose() { }
        #endregion
    }


}
